/*
 * Maps the just-pressed edge of the Interact action to the player interactor and of the Proceed
 * action to the dialogue controller; the base class registers both sets when its Start calls
 * InitializeEvents.
 */
using Gameplay.Interaction;
using Rewired;
using UI.Dialogue;
using UnityEngine;

namespace Gameplay.Character.Player.Input
{
    /// <summary>
    /// Reads the gameplay input: interacting with the focused interactable and advancing the
    /// dialogue.
    /// </summary>
    public class GameplayInputInterpreter : InputInterpreterBase
    {
        [SerializeField] private PlayerInteractor playerInteractor;
        [SerializeField] private DialogueController dialogueController;

        protected override void InitializeEvents()
        {
            InputEvents.Add(new InputActionSet(OnInteract, InputActionEventType.ButtonJustPressed, $"{Action.Interact}"));
            InputEvents.Add(new InputActionSet(OnProceed, InputActionEventType.ButtonJustPressed, $"{Action.Proceed}"));
            // This call comes last because the base hands InputEvents to the PlayerInputManager,
            // so both sets must already be in the list.
            base.InitializeEvents();
        }

        private void OnInteract(InputActionEventData data)
        {
            playerInteractor.Interact();
        }

        private void OnProceed(InputActionEventData data)
        {
            dialogueController.RequestViewAdvancement();
        }
    }
}
