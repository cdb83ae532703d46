/*
 * Singleton hub between notification senders and the display. A sender passes a type, a title and
 * a message kind; the kind becomes a fixed prefix string, which is raised with the rest to the
 * display subscriber. Shown objects report back through the remove event.
 */
using Utility;

namespace UI.Notification
{
    public class NotificationEventSystem : MonoBehaviourSingleton<NotificationEventSystem>
    {
        /// <summary>
        /// Prefixes end with a space so the title follows as a separate word, as in "Picked up "
        /// followed by the title.
        /// </summary>
        public const string START_NOTIFICATION = "Started new ";
        public const string FINISH_NOTIFICATION = "Finished ";
        public const string PICKUP_NOTIFICATION = "Picked up ";

        public event System.Action<NotificationType, string, string> DisplayNotificationEvent;
        public event System.Action<NotificationBehaviour> RemoveNotificationEvent;

        public void OnNotificationDisplay(NotificationType notificationType, string notificationTitle,
            NotificationMessage notificationMessage)
        {
            var notificationDisplayMessage = SetNotificationDisplayMessageType(notificationMessage);
            // With no subscriber the request is dropped.
            DisplayNotificationEvent?.Invoke(notificationType, notificationTitle, notificationDisplayMessage);
        }

        public void OnNotificationRemove(NotificationBehaviour notificationBehaviour)
        {
            RemoveNotificationEvent?.Invoke(notificationBehaviour);
        }
        
        private static string SetNotificationDisplayMessageType(NotificationMessage notificationMessage)
        {
            switch (notificationMessage)
            {
                case NotificationMessage.StartNotificationMessage:
                    return START_NOTIFICATION;
                case NotificationMessage.FinishNotificationMessage:
                    return FINISH_NOTIFICATION;
                case NotificationMessage.PickUpNotificationMessage:
                    return PICKUP_NOTIFICATION;
                // Any other message kind gives an empty prefix, so only the title is shown.
                default:
                    return "";
            }
        }
    }
}
