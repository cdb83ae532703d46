/*
 * Starts a conversation with the NPC on the same GameObject. Interacting puts the NPC into its
 * talk state toward the player's position, then requests a dialogue start with that NPC's settings
 * through the dialogue event system.
 */
using Gameplay.Character.NPC;
using Gameplay.Dialogue;
using Gameplay.Interaction;
using UnityEngine;
using Utility;

namespace Gameplay.Interactables
{
    public class NPCInteractable : InteractableBase
    {
        private NPCController npcController;
        private NPCSettings npcSettings;

        public override void Start()
        {
            base.Start();
            // Requires an NPCController on the same GameObject. Its settings are cached once here.
            npcController = GetComponent<NPCController>();
            npcSettings = npcController.NPCSettings;
        }

        public override void OnInteract(PlayerInteractor interactor)
        {
            if (!IsInteractable())
            {
                return;
            }

            // The dialogue request below is sent whatever this attempt returns.
            npcController.TryEnterTalkState(interactor.transform.position);

            MonoBehaviourSingleton<DialogueEventSystem>.Instance.OnRequestDialogueStart(npcSettings);
        }

        public override bool IsInteractable()
        {
            return true;
        }
    }
}
