/*
 * Item pickup that stays in the scene after it is opened. The first successful interaction adds
 * the item stack to the inventory, shows a pickup notice, plays the open animation, stops the star
 * flicker and marks the chest opened. From then on IsInteractable is false, so later interactions
 * return early and focus calls no longer reach the base class.
 */
using App;
using App.Exceptions;
using App.Helper;
using Gameplay.Interaction;
using SoundSystem;
using UI.Notification;
using UnityEngine;
using Utility;

namespace Gameplay.Interactables
{
    public class ChestInteractable : ItemInteractable
    {
        /// <summary>
        /// Only set after a successful add, and never cleared.
        /// </summary>
        private bool openedChest;
        
        public override void OnInteract(PlayerInteractor interactor)
        {
            if (!IsInteractable())
            {
                return;
            }

            try
            {
                // An inventory overflow exception skips every following step, so the chest stays
                // closed and can be tried again.
                MonoBehaviourSingleton<GameStateManager>.Instance.ItemInventoryManager.TryAddItem(item, count);
                MonoBehaviourSingleton<NotificationEventSystem>.Instance.OnNotificationDisplay(
                    NotificationType.BottomNotificationType, count + "x " + item.Name,
                    NotificationMessage.PickUpNotificationMessage);
                PlayAnimation();
                starFlickerTween.StopTween();
                openedChest = true;

                // Calls the base version directly, because this class's override ignores focus-out
                // once openedChest is set.
                base.OnFocusOut();
            }
            catch (InventoryOverflowException overflowException)
            {
                LogHelper.DebugException(overflowException, "Error thrown for the player when the inventory is out of capacity. Please add an error UI.", LoggerColor.red);
            }

            // The pickup sound also plays when the add failed with an overflow.
            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound("SFX_PickUpItem_01");
        }

        public override bool IsInteractable()
        {
            return !openedChest;
        }

        public override void OnFocus()
        {
            if (!openedChest)
            {
                base.OnFocus();
            }
        }

        public override void OnFocusOut()
        {
            if (!openedChest)
            {
                base.OnFocusOut();
            }
        }

        /// <summary>
        /// Without an Animator the chest opens with no animation. Otherwise the clip is played by
        /// its name.
        /// </summary>
        protected override void PlayAnimation()
        {
            if (Animator == null)
            {
                return;
            }
          
            Animator.Play(AnimationClip.name);
          
        }
    }
}
