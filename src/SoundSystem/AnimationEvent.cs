/*
 * Lets an animated object forward its animation events to an assigned AnimationEventData asset.
 * The object itself is passed for the two trigger events, but nothing is passed for the end event.
 */
using Gameplay.Animation;
using UnityEngine;

namespace SoundSystem {
    public class AnimationEvent : MonoBehaviour {
        public AnimationEventData AnimationEventData;

        public void TriggerAnimationEvent() {
            AnimationEventData.OnAnimationTrigger(gameObject);
        }

        public void TriggerRandomAnimationEvent() {
            AnimationEventData.OnRandomAnimationTrigger(gameObject);
        }

        public void AnimationEndEvent() {
            AnimationEventData.OnAnimationEnd();
        }
    }
}
