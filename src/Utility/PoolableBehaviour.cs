using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Base class for all objects designed to be interacted with the Pooling object.
    /// </summary>
    public abstract class PoolableBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Called when the object is released from Pooling.
        /// </summary>
        protected abstract void PreparePoolableObject();

        /// <summary>
        /// Called when the object is returned to Pooling.
        /// </summary>
        protected abstract void ResetPoolableObject();
        
        /// <summary>
        /// Pool activation and release drive these hooks through SetActive, so subclasses never
        /// call them directly.
        /// </summary>
        private void OnEnable()
        {
            PreparePoolableObject();
        }

        private void OnDisable()
        {
            ResetPoolableObject();
        }
    }
}
