using Utility.ObjectPool;

namespace VFX
{
    /// <summary>
    /// Handles the spawning and management of the Particle Systems using the Object Pool Pattern.
    /// </summary>
    public class ParticleObjectPoolManager : ObjectPoolManager<ParticleObjectPoolManager, UnityEngine.ParticleSystem>
    {
        /// <summary>
        /// The pool starts with 10 inactive particle systems parented under this manager; more are
        /// created on demand when all are in use.
        /// </summary>
        protected override void InitializeObjectPool()
            => pool = new ComponentObjectPool<UnityEngine.ParticleSystem>(10, prefab, cachedGameObject);
    }
}
