/*
 * Bobs a UI element's Y to a target and back without end through LeanTween. The anchored position
 * is recorded at construction, and StartTween restores it first, so each restart begins from the
 * same spot rather than where the last cancel left it.
 */
using UnityEngine;

namespace Utils.Tween
{
    /// <summary>
    /// Handles the PingPongUITween tween instance.
    /// </summary>
    public class PingPongUITween : ITween
    {
        private RectTransform rectTransform;
        private Vector3 initialPosition;
        private float toYPosition;
        private float time;

        public PingPongUITween(RectTransform rectTransform, float toYPosition, float time)
        {
            this.rectTransform = rectTransform;
            initialPosition = rectTransform.anchoredPosition3D;
            this.toYPosition = toYPosition;
            this.time = time;
        }
        
        public void StartTween()
        {
            rectTransform.anchoredPosition3D = initialPosition;
            LeanTween.moveY(rectTransform, toYPosition, time).setLoopPingPong(-1).setEase(LeanTweenType.easeInOutSine);
        }

        public void StopTween()
        {
            LeanTween.cancel(rectTransform);
        }
    }
}
