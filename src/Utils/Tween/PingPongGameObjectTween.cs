/*
 * Moves a GameObject's Y to a target and back without end using sine easing through LeanTween.
 * StopTween cancels every LeanTween on that object, not only this one.
 */
using UnityEngine;

namespace Utils.Tween
{
    /// <summary>
    /// Handles the PingPongGameObjectTween tween instance.
    /// </summary>
    public class PingPongGameObjectTween : ITween
    {
        private GameObject obj;
        private float toYPosition;
        private float time;

        public PingPongGameObjectTween(GameObject obj, float toYPosition, float time)
        {
            this.obj = obj;
            this.toYPosition = toYPosition;
            this.time = time;
        }
        
        public void StartTween()
        {
            LeanTween.moveY(obj, toYPosition, time).setLoopPingPong(-1).setEase(LeanTweenType.easeInOutSine);
        }

        public void StopTween()
        {
            LeanTween.cancel(obj);
        }
    }
}
