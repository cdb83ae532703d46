/*
 * Displays one pooled notification and removes itself after a timed fade. The controller supplies
 * timing, font sizes and title colours through SetNotificationSettings, and SetNotification fills
 * in the text in a top or bottom style. When the pool prepares the object, a coroutine fades the
 * text and background images out over notificationDelay, waits that long again and asks the
 * NotificationEventSystem to remove it. Resetting restores the text, font size, colours and hidden
 * images captured in Awake, so the object can be reused.
 */
using System.Collections;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;
using Utility;
using Image = UnityEngine.UI.Image;

namespace UI.Notification
{
    public class NotificationBehaviour : PoolableBehaviour
    {
        [SerializeField] private TextMeshProUGUI notificationText;
        [SerializeField] private RectTransform fontRectTransform;
        [SerializeField] private Image topImage;
        [SerializeField] private Image bottomImage;

        /// <summary>
        /// Seconds for the fade, and again for the wait after it; it is set only through
        /// SetNotificationSettings and stays zero until that is called.
        /// </summary>
        private float notificationDelay;
        private float topNotificationFontSize;
        private float bottomNotificationFontSize;
        private Color topNotificationColor;
        private Color bottomNotificationColor;

        private NotificationEventSystem notificationEventSystem;

        /// <summary>
        /// Captured once in Awake and restored on every reset, so a font size or colour changed by
        /// one use does not carry into the next.
        /// </summary>
        private float initialFontSize;
        private Color initialTopColor;
        private Color initialBottomColor;

        private void Awake()
        {
            notificationEventSystem = MonoBehaviourSingleton<NotificationEventSystem>.Instance;

            initialFontSize = notificationText.fontSize;
            notificationText.alpha = 1f;

            initialTopColor = topImage.color;
            initialTopColor.a = topImage.color.a;
            initialBottomColor = bottomImage.color;
            initialBottomColor.a = bottomImage.color.a;
            
            // Both backgrounds start hidden; SetNotification shows only the one for its type.
            topImage.gameObject.SetActive(false);
            bottomImage.gameObject.SetActive(false);
        }

        protected override void PreparePoolableObject()
        {
            StartCoroutine(CloseNotifications());
        }

        protected override void ResetPoolableObject()
        {
            ResetNotificationBehaviour();
        }

        public void SetNotification(NotificationType newNotificationType,
            string notificationTitle, string newNotificationText)
        {
            switch (newNotificationType)
            {
                // Bottom style: left-aligned, with the message followed by the coloured title.
                case NotificationType.BottomNotificationType:
                    bottomImage.gameObject.SetActive(true);
                    UpdateNotification(bottomNotificationFontSize, notificationTitle,
                        newNotificationText, bottomNotificationColor);
                    notificationText.alignment = TextAlignmentOptions.Left;
                    break;
                case NotificationType.TopNotificationType:
                    topImage.gameObject.SetActive(true);
                    // Top style: centred, with " Quest " appended to the message before the
                    // coloured title.
                    UpdateNotification(topNotificationFontSize, notificationTitle,
                        newNotificationText + " Quest ", topNotificationColor);
                    notificationText.alignment = TextAlignmentOptions.Center;
                    break;
            }
        }

        public void SetNotificationSettings(float notificationDelay, float topNotificationFontSize,
            float bottomNotificationFontSize, Color topNotificationColor, Color bottomNotificationColor)
        {
            this.notificationDelay = notificationDelay;
            this.topNotificationFontSize = topNotificationFontSize;
            this.bottomNotificationFontSize = bottomNotificationFontSize;
            this.topNotificationColor = topNotificationColor;
            this.bottomNotificationColor = bottomNotificationColor;
        }

        private IEnumerator CloseNotifications()
        {
            // CrossFadeAlpha fades the text by itself, while the loop below steps the images each
            // frame, both over notificationDelay.
            notificationText.CrossFadeAlpha(0f, notificationDelay, false);
            float time = 0f;

            // With a 3 s delay the images reach transparent at about 3 s, then the object waits 3
            // s more and is removed after about 6 s. A zero delay skips the loop, so the division
            // by notificationDelay never runs with zero.
            while (time < notificationDelay)
            {
                topImage.color = Color.Lerp(initialTopColor, Color.clear, time / notificationDelay);
                bottomImage.color = Color.Lerp(initialBottomColor, Color.clear,
                    time / notificationDelay);
                time += Time.deltaTime;

                yield return null;
            }

            yield return new WaitForSeconds(notificationDelay);
            // The event system passes this object on to the controller, which releases it back to
            // the pool.
            notificationEventSystem.OnNotificationRemove(this);
        }

        private void UpdateNotification(float fontSize, string notificationTitle,
            string newNotificationText, Color color)
        {
            notificationText.fontSize = fontSize;

            // Width scales with font size and height stays 100: a 60-point top notification gets a
            // 600 by 100 box.
            fontRectTransform.sizeDelta = new Vector2(notificationText.fontSize * 10, 100);

            // The title is wrapped in a rich-text colour tag built from the colour's hex text.
            notificationText.SetText(newNotificationText +
                                     $"<color=#{color.ToHexString()}>{notificationTitle}</color>");
        }

        /// <summary>
        /// Text and canvas alpha are reset because CrossFadeAlpha leaves the canvas alpha at zero.
        /// </summary>
        private void ResetNotificationBehaviour()
        {
            notificationText.SetText("");
            notificationText.fontSize = initialFontSize;
            notificationText.alpha = 1f;
            notificationText.CrossFadeAlpha(1f, 0f, false);
            topImage.color = initialTopColor;
            bottomImage.color = initialBottomColor;
            topImage.gameObject.SetActive(false);
            bottomImage.gameObject.SetActive(false);
        }
    }
}
