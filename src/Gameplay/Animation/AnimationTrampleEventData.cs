using UnityEngine;
using System.Collections;
using Utility;
using VFX;

namespace Gameplay.Animation
{
    /// <summary>
    /// Plays a particle effect from a animation event.
    /// </summary>
    [CreateAssetMenu(fileName = "newAnimationTrampleEventData", menuName = "Calvomex/AnimationEvent/AnimationTrampleEventData")]
    public class AnimationTrampleEventData : AnimationEventData
    {
        /// <summary>
        /// Each trample spawns one cloud at once and a second one after a random delay, in seconds,
        /// between these bounds.
        /// </summary>
        [SerializeField]//the min duration to wait before spawning another cloud from an trample event.
        private float additionalAllocateParticleMinDuration = 0.1f;
        [SerializeField]//the max duration to wait before spawning another cloud from an trample event.
        private float additionalAllocateParticleMaxDuration = 0.6f;

        /// <summary>
        /// Without an object there is no position for the clouds, so nothing spawns.
        /// </summary>
        public override void OnAnimationTrigger(GameObject gameObject = null)
        {
            if (gameObject)
            {
                AllocateParticles(gameObject);

                float additionalAllocateWaitDuration = Random.Range(
                        additionalAllocateParticleMinDuration,
                        additionalAllocateParticleMaxDuration);

                // A ScriptableObject cannot run coroutines, so the delayed cloud runs on the pool
                // manager.
                MonoBehaviourSingleton<ParticleObjectPoolManager>.Instance.
                        StartCoroutine(AllocateParticles(gameObject, additionalAllocateWaitDuration));
            }
        }

        private IEnumerator AllocateParticles(GameObject gameObject, float time)
        {
            yield return new WaitForSeconds(time);
            AllocateParticles(gameObject);
        }

        //particle pooling version
        private void AllocateParticles(GameObject gameObject)
        {
            var poolInstance = MonoBehaviourSingleton<ParticleObjectPoolManager>.Instance;

            //Allocate particle from pool as well as play
            var freeParticle = poolInstance.Allocate();
            freeParticle.Play();

            //Update position to new gameObject's position
            freeParticle.gameObject.transform.position = gameObject.transform.position;

            // The particle returns to the pool after this many seconds, read from the constant
            // start lifetime.
            var particleDuration = freeParticle.main.startLifetime.constant;

            //dispose of the particle from the pool (marks the particle as available after the duration expires)
            poolInstance.Release(freeParticle, particleDuration);
        }

    }
}
