/*
 * Obstacle that only disappears when the player has the required spell equipped. A matching
 * interaction destroys it and plays a success sound. Any other interaction plays a wrong-spell
 * sound and leaves it in place.
 */
using Gameplay.Collectable;
using Gameplay.Interaction;
using SaveSystem.Manager;
using SoundSystem;
using UnityEngine;
using Utility;

namespace Gameplay.Interactables
{
    public class SpellObstacleInteractable : InteractableBase
    {
        [SerializeField]
        private Spell requiredSpell;

        private SpellInventoryManager spellInventoryManager;

        public override void Start()
        {
            base.Start();
            // Cached in Start, and IsInteractable reads it, so interaction relies on Start having
            // run.
            spellInventoryManager = MonoBehaviourSingleton<App.GameStateManager>.Instance.SpellInventoryManager;
        }

        public override void OnInteract(PlayerInteractor interactor)
        {
            if (!IsInteractable())
            {
                MonoBehaviourSingleton<AudioManager>.Instance.PlaySound("SFX_SpellWrongUse");
                return;
            }

            Destroy(gameObject);

            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound("SFX_RightSpellUsed_01");
        }

        public override bool IsInteractable()
        {
            // False when no spell is equipped. Otherwise the equipped spell is compared with
            // requiredSpell using Equals.
            return spellInventoryManager.EquippedSpell != null && spellInventoryManager.EquippedSpell.Equals(requiredSpell);
        }
    }
}
