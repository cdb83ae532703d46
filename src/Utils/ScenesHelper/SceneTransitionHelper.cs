/*
 * Coroutine that waits the given seconds, then invokes the callback if it is set, then asks the
 * audio manager to fade music in when adjustMusicVolume is true. Callers run it through
 * StartCoroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using Utility;

namespace Utils.ScenesHelper
{
    public static class SceneTransitionHelper
    {
        public static IEnumerator StartSceneTransition(Action sceneTransitionCallback, float sceneTransitionDelayValue, bool adjustMusicVolume = false)
        {
            yield return new WaitForSeconds(sceneTransitionDelayValue);
            sceneTransitionCallback?.Invoke();

            if (adjustMusicVolume)
            {
                MonoBehaviourSingleton<SoundSystem.AudioManager>.Instance.FadeInMusic();
            }
        }
    }
}
