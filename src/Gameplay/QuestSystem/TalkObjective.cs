/*
 * Objective completed by finishing a dialogue with a specific NPC. Once initialized, it listens
 * for dialogue end events and evaluates when the ended dialogue's NPC settings carry its Id.
 */
using Gameplay.Character.NPC;
using Gameplay.Dialogue;
using UnityEngine;
using Utility;

namespace Gameplay.QuestSystem
{
    [CreateAssetMenu(fileName = "newTalkObjective", menuName = "Calvomex/QuestSystem/QuestObjective/TalkObjective")]
    public class TalkObjective : QuestObjective
    {
        [Header("TalkObjective Settings")]
        [Tooltip("NPCSettings of the NPC that should be talked to.")]
        public NPCSettings NPCSettings;

        public override void Initialize()
        {
            if (initialized)
            {
                return;
            }
            
            // Listening to the end event means the conversation has to run through before the
            // objective completes.
            MonoBehaviourSingleton<DialogueEventSystem>.Instance.DialogueEndEvent += OnTalkObjectiveListen;
            base.Initialize();
        }

        protected override void Terminate()
        {
            MonoBehaviourSingleton<DialogueEventSystem>.Instance.DialogueEndEvent -= OnTalkObjectiveListen;
        }

        private void OnTalkObjectiveListen(NPCSettings settings)
        {
            // NPCs are matched by settings Id, not by reference.
            if (NPCSettings.Id == settings.Id)
            {
                Evaluate();
            }
        }
    }
}
