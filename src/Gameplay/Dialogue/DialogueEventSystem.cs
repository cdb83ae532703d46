/*
 * Scene-wide singleton hub for dialogue events: each On method raises its matching event and does
 * nothing when no listener is subscribed. The NPC interactable calls OnRequestDialogueStart, the
 * supply objective listens for start requests, and the talk objective listens for dialogue ends.
 */
using System;
using Gameplay.Character.NPC;
using Utility;

namespace Gameplay.Dialogue
{
    public class DialogueEventSystem : MonoBehaviourSingleton<DialogueEventSystem>
    {
        /// <summary>
        /// Only triggers that a dialogue start was requested, not that its fully set up yet.
        /// </summary>
        public event Action<NPCSettings> RequestDialogueStartEvent;
        public event Action DialogueRunLineEvent;
        public event Action DialogueEndLineEvent;
        public event Action<NPCSettings> DialogueEndEvent;
        
        
        public void OnRequestDialogueStart(NPCSettings settings)
        {
            RequestDialogueStartEvent?.Invoke(settings);
        }

        public void OnDialogueRunLine()
        {
            DialogueRunLineEvent?.Invoke();
        }

        public void OnDialogueEndLine()
        {
            DialogueEndLineEvent?.Invoke();
        }

        public void OnDialogueEndEvent(NPCSettings settings)
        {
            DialogueEndEvent?.Invoke(settings);
        }
    }
}
