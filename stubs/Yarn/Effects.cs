// Stand-in for Yarn Spinner for Unity: Effects, coroutine helpers for dialogue views (an interrupt token and a CanvasGroup fade).
using System.Collections;
using UnityEngine;

namespace Yarn.Unity
{
    public static class Effects
    {
        /// <summary>
        /// Lets one party stop a running effect: the effect calls Start and Complete, another caller
        /// Interrupt; the effect checks WasInterrupted each step.
        /// </summary>
        public class CoroutineInterruptToken
        {
            private enum State
            {
                NotRunning,
                Running,
                Interrupted,
            }

            private State state = State.NotRunning;

            /// <summary>True after Interrupt, until the next Start.</summary>
            public bool WasInterrupted => state == State.Interrupted;


            public void Start()
            {
                state = State.Running;
            }

            /// <summary>Interrupts a running effect; on one that is not running it does nothing.</summary>
            public void Interrupt()
            {
                if (state == State.Running)
                {
                    state = State.Interrupted;
                }
            }

            public void Complete()
            {
                state = State.NotRunning;
            }
        }

        /// <summary>
        /// Moves the alpha from <paramref name="from"/> to <paramref name="to"/> over fadeTime
        /// seconds, one step per frame, and ends exactly at <paramref name="to"/>. A fade out stops
        /// input at once; at the end the group takes input only when fully shown (to &gt;= 1).
        /// </summary>
        public static IEnumerator FadeAlpha(CanvasGroup canvasGroup, float from, float to, float fadeTime)
        {
            canvasGroup.alpha = from;
            if (to < from)
            {
                canvasGroup.interactable = false;
                canvasGroup.blocksRaycasts = false;
            }

            var elapsed = 0f;
            while (elapsed < fadeTime)
            {
                yield return null;
                if (canvasGroup == null)
                {
                    yield break;
                }
                elapsed += Time.deltaTime;
                canvasGroup.alpha = Mathf.Lerp(from, to, elapsed / fadeTime);
            }

            canvasGroup.alpha = to;
            canvasGroup.interactable = to >= 1f;
            canvasGroup.blocksRaycasts = to >= 1f;
        }
    }
}
