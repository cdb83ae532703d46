/*
 * Connects notification events to the pool. On Start it caches the pool manager and event system
 * singletons, subscribes to display and remove events, and hands the inspector settings to the
 * pooled notification objects. A display request takes an object from the pool, fills it in and
 * places it under the top or bottom parent; a remove request returns it to the pool.
 */
using Utility;
using UnityEngine;

namespace UI.Notification
{
    public class NotificationController : MonoBehaviour
    {
        [Header("Notification Settings")]
        [SerializeField] private GameObject topNotificationParent;
        [SerializeField] private GameObject bottomNotificationParent;
        
        /// <summary>
        /// Seconds of fading, then the same again of waiting, for each notification.
        /// </summary>
        [SerializeField] private float notificationDelay = 3f;
        [SerializeField] private float topNotificationFontSize = 60f;
        [SerializeField] private float bottomNotificationFontSize = 36f;

        [SerializeField] private Color topNotificationColor;
        [SerializeField] private Color bottomNotificationColor;

        private NotificationObjectPoolManager notificationObjectPoolManager;
        private NotificationEventSystem notificationEventSystem;

        private void Start()
        {
            notificationObjectPoolManager = MonoBehaviourSingleton<NotificationObjectPoolManager>.Instance;
            notificationEventSystem = MonoBehaviourSingleton<NotificationEventSystem>.Instance;
            
            notificationEventSystem.DisplayNotificationEvent += OnNotificationDisplay;
            notificationEventSystem.RemoveNotificationEvent += OnNotificationRemove;

            // Settings go to the objects the pool holds at Start, so display requests need not
            // pass them.
            foreach (NotificationBehaviour notificationBehaviour in
                     notificationObjectPoolManager.Pool.AllPooledObjects)
            {
                notificationBehaviour.SetNotificationSettings(notificationDelay, topNotificationFontSize,
                    bottomNotificationFontSize, topNotificationColor, bottomNotificationColor);
            }
        }

        private void OnApplicationQuit()
        {
            notificationEventSystem.DisplayNotificationEvent -= OnNotificationDisplay;
            notificationEventSystem.RemoveNotificationEvent -= OnNotificationRemove;
        }

        private void OnNotificationDisplay(NotificationType notificationType, string notificationTitle,
            string notificationMessage)
        {
            // Only TopNotificationType goes to the top parent; every other type goes to the bottom
            // one.
            var notificationParent = notificationType == NotificationType.TopNotificationType
                ? topNotificationParent.transform
                : bottomNotificationParent.transform;

            NotificationBehaviour notificationBehaviour = notificationObjectPoolManager.Allocate();
            notificationBehaviour.SetNotification(notificationType, notificationTitle, notificationMessage);
            // With worldPositionStays false, the object keeps its local layout values under the
            // new parent rather than its world position.
            notificationBehaviour.gameObject.transform.SetParent(notificationParent, false);
        }

        private void OnNotificationRemove(NotificationBehaviour notificationBehaviour)
        {
            notificationObjectPoolManager.Release(notificationBehaviour);
        }
    }
}
