/*
 * World pickup that gives the player count copies of an item. Interacting adds them to the item
 * inventory, shows a pickup notification, destroys the GameObject and plays the pickup sound. From
 * Start, a star flicker tween on the assigned image runs as a coroutine. Subclasses reuse the
 * item, count, sprite and tween fields.
 */
using App;
using App.Exceptions;
using App.Helper;
using Gameplay.Collectable;
using Gameplay.Interaction;
using SoundSystem;
using UI.Notification;
using UnityEngine;
using Utility;
using Utils.Tween;

namespace Gameplay.Interactables
{
    public class ItemInteractable : InteractableBase
    {
        [Header("Item Settings")]
        [SerializeField]
        protected Item item;
        [Tooltip("How many items of this type should be given to the player?")]
        [Min(1)]
        [SerializeField]
        protected int count;

        [Header("Animation Settings")]
        [SerializeField]
        protected UnityEngine.UI.Image sprite;

        /// <summary>
        /// Kept as a field so subclasses can stop the flicker, as the chest does after opening.
        /// </summary>
        protected StarFlickerTween starFlickerTween;

        public override void Start()
        {
            base.Start();
            
            starFlickerTween = new StarFlickerTween(sprite);
            StartCoroutine(starFlickerTween.StartTween());
        }

        public override void OnInteract(PlayerInteractor interactor)
        {
            if (!IsInteractable())
            {
                return;
            }

            try
            {
                // An inventory overflow exception skips the notification and the destroy, so the
                // pickup stays in the world.
                MonoBehaviourSingleton<GameStateManager>.Instance.ItemInventoryManager.TryAddItem(item, count);
                MonoBehaviourSingleton<NotificationEventSystem>.Instance.OnNotificationDisplay(
                    NotificationType.BottomNotificationType, count + "x " + item.Name,
                    NotificationMessage.PickUpNotificationMessage);
                // Destroy takes effect at the end of the frame, so the sound call below still
                // runs.
                Destroy(gameObject);
            }
            catch (InventoryOverflowException overflowException)
            {
                LogHelper.DebugException(overflowException, "Error thrown for the player when the inventory is out of capacity. Please add an error UI.", LoggerColor.red);
            }

            // Plays on both success and overflow.
            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound("SFX_PickUpItem_01");
        }

        public override bool IsInteractable()
        {
            return true;
        }
    }
}
