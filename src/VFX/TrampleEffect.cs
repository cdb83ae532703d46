using UnityEngine;
using Utility;

namespace VFX
{
    /// <summary>
    /// Pooled trample particle effect that plays while the object is active.
    /// </summary>
    public class TrampleEffect : PoolableBehaviour
    {
        [SerializeField] private ParticleSystem trampleParticleSystem;

        /// <summary>
        /// Runs from OnEnable, so the effect starts playing each time the pool activates this
        /// object.
        /// </summary>
        protected override void PreparePoolableObject()
        {
            trampleParticleSystem.Play();
        }

        /// <summary>
        /// Runs from OnDisable, so releasing the object back to the pool stops the particles.
        /// </summary>
        protected override void ResetPoolableObject()
        {
            trampleParticleSystem.Stop();
        }
    }
}
