/*
 * Declares two enums: where a notification is placed (bottom or top) and which message it carries
 * (start, finish or pick-up).
 */
using Cinemachine;
using UnityEngine;

namespace UI.Notification
{
    public enum NotificationType
    {
        BottomNotificationType,
        TopNotificationType
    }

    public enum NotificationMessage
    {
        StartNotificationMessage,
        FinishNotificationMessage,
        PickUpNotificationMessage
    }
}
