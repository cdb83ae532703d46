/*
 * Runs a repeating star flicker on an Image. Each pass waits, snaps the star to alternating
 * corners and resets rotation and scale, waits again, then fades in, rotates, shrinks and moves up
 * over 0.6 seconds, fading out for the last 0.2. StartTween is an IEnumerator, so callers must run
 * it as a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Utils.Tween
{
    /// <summary>
    /// Handles the StarFlickerTween tween instance.
    /// </summary>
    public class StarFlickerTween
    {
        private readonly Image sprite;
        private const float POSITION = 300f;
        private int index;
        private bool isRunning = true;

        public StarFlickerTween(Image sprite)
        {
            this.sprite = sprite;
        }

        private void ResetAnimationValues()
        {
            bool startsAtPositiveCorner = index == 0;
            // Toggles index between 0 and -1, so successive resets alternate between (300, 300)
            // and (-300, -300).
            index = startsAtPositiveCorner ? -1 : 0;

            sprite.rectTransform.eulerAngles = new Vector3(30f, 0.0f, 0.0f);
            sprite.rectTransform.anchoredPosition = new Vector2(startsAtPositiveCorner ? POSITION : -POSITION, startsAtPositiveCorner ? POSITION : -POSITION);
            sprite.rectTransform.localScale = Vector3.one;
        }
        
        public IEnumerator StartTween()
        {
            while (isRunning)
            {
                yield return new WaitForSeconds(0.5f);
                
                ResetAnimationValues();
                
                yield return new WaitForSeconds(0.5f);

                LeanTween.alpha(sprite.rectTransform, 1f, 0.2f).setEase(LeanTweenType.linear).setLoopOnce();
                LeanTween.rotateZ(sprite.gameObject, 90f, 0.6f).setLoopOnce();
                LeanTween.scale(sprite.rectTransform, new Vector3(0.6f, 0.6f, 0.6f), 0.6f).setLoopOnce();
                LeanTween.moveY(sprite.rectTransform, POSITION, 0.6f).setLoopOnce();

                // Waiting 0.4 seconds and then fading out over 0.2 ends the fade as the 0.6-second
                // tweens finish.
                yield return new WaitForSeconds(0.4f);
                
                LeanTween.alpha(sprite.rectTransform, 0f, 0.2f).setEase(LeanTweenType.linear).setLoopOnce();
            }
        }

        /// <summary>
        /// Cancels this star's tweens only. The loop exits only after its current wait ends.
        /// </summary>
        public void StopTween()
        {
            isRunning = false;
            LeanTween.cancel(sprite.gameObject);
        }
    }
}
