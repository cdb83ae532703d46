/*
 * World pickup for a spell. Start runs a star flicker tween as a coroutine and a ping-pong tween
 * that floats the object to toYPosition and back over time. Interacting adds the spell to the
 * spell inventory, shows a pickup notification with the spell's name, destroys the object and
 * plays the spell pickup sound. Unlike the item pickup, the add has no exception handling around
 * it.
 */
using App;
using Gameplay.Collectable;
using Gameplay.Interaction;
using SoundSystem;
using UI.Notification;
using UnityEngine;
using Utility;
using Utils.Tween;

namespace Gameplay.Interactables
{
    public class SpellInteractable : InteractableBase
    {
        [Header("Spell Settings")]
        [SerializeField]
        private Spell spell;

        [Header("Star Flickering Animation Settings")]
        [SerializeField]
        private UnityEngine.UI.Image sprite;
        
        [Header("Ping Pong Bounce Animation Settings")]
        [Tooltip("Floats to the y Position given here and back to the origin.")]
        [SerializeField]
        private float toYPosition;
        [SerializeField]
        private float time;

        public override void Start()
        {
            base.Start();
            
            StartCoroutine(new StarFlickerTween(sprite).StartTween());
            // This tween is started directly rather than as a coroutine, and no reference to it is
            // kept.
            new PingPongGameObjectTween(gameObject, toYPosition, time).StartTween();
        }

        public override void OnInteract(PlayerInteractor interactor)
        {
            if (!IsInteractable())
            {
                return;
            }

            MonoBehaviourSingleton<GameStateManager>.Instance.SpellInventoryManager.TryAdd(spell);
            MonoBehaviourSingleton<NotificationEventSystem>.Instance.OnNotificationDisplay(
                NotificationType.BottomNotificationType, spell.Name,
                NotificationMessage.PickUpNotificationMessage);
            // Destroy is deferred to the end of the frame, so the sound below still plays.
            Destroy(gameObject);

            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound("SFX_PickUpSpell_01");
        }

        public override bool IsInteractable()
        {
            return true;
        }
    }
}
