using Gameplay.Collectable;
using Gameplay.Interaction;
using Gameplay.QuestSystem;
using UnityEngine;
using Utility;

namespace Gameplay.Interactables
{
    public class QuestInteractable : InteractableBase
    {
        [SerializeField]
        private Quest quest;
        
        public override void OnInteract(PlayerInteractor interactor)
        {
            if (!IsInteractable())
            {
                return;
            }
            // Assigns the shared asset, not a copy. The trigger is then destroyed, so assignment
            // happens once per scene load.
            // No dialogue evaluates a quest handed out here, so its last objective is concluded now.
            quest.ConcludedLastObjective = true;
            MonoBehaviourSingleton<QuestEventSystem>.Instance.OnQuestAssign(quest);
            Destroy(gameObject);
        }

        public override bool IsInteractable()
        {
            return true;
        }
    }
}
