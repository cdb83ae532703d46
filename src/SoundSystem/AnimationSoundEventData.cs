/*
 * Animation event data that plays its Sound through the AudioManager, either as the current clip
 * or as a randomly picked numbered variant. The sound is parented to the animated object when one
 * is given.
 */
using Gameplay.Animation;
using UnityEngine;
using Utility;

namespace SoundSystem
{
    /// <summary>
    ///     Triggered by an event throughout an animation.
    /// </summary>
    [CreateAssetMenu(fileName = "newAnimationSoundEventData", menuName = "Calvomex/AnimationEvent/AnimationSoundEventData")]
    public class AnimationSoundEventData : AnimationEventData
    {
        public Sound Sound;

        /// <summary>
        /// When a GameObject is given, AudioManager.PlaySound moves the sound's AudioSource under
        /// that object, at its local origin, before playing.
        /// </summary>
        public override void OnAnimationTrigger(GameObject gameObject = null)
        {
            if (gameObject)
            {
                MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(Sound.Id, gameObject);
            }
            else
            {
                MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(Sound.Id);
            }
        }

        /// <summary>
        /// PlayRandomSound builds a clip name from the Id minus its last character plus a number
        /// from 1 to the clip count. For example, Id Footstep1 with three clips can pick Footstep3.
        /// </summary>
        public override void OnRandomAnimationTrigger(GameObject gameObject = null)
        {
            if (gameObject)
            {
                MonoBehaviourSingleton<AudioManager>.Instance.PlayRandomSound(Sound.Id, gameObject);
            }
            else
            {
                MonoBehaviourSingleton<AudioManager>.Instance.PlayRandomSound(Sound.Id);
            }
        }
    }
}
