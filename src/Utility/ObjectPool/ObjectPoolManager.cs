using System.Collections;
using UnityEngine;

namespace Utility.ObjectPool
{
    /// <summary>
    /// Proper implementation of the Singleton Pattern through MonoBehaviours generics.
    /// Inherit this class in order to create an <see cref="ObjectPoolManager"/>.
    /// </summary>
    /// <remarks>
    /// Anything deriving from this class will be instantiated into the scene; See <see cref="MonoBehaviourSingleton{T}"/> Singleton Pattern
    /// implementation for more details.
    /// </remarks>
    public abstract class ObjectPoolManager<TSingleton, TPoolObject> : MonoBehaviourSingleton<TSingleton>
        where TSingleton : Component
        where TPoolObject : Object
    {
        [SerializeField]
        protected GameObject prefab;

        protected IObjectPool<TPoolObject> pool;

        protected GameObject cachedGameObject;


        protected abstract void InitializeObjectPool();

        public IObjectPool<TPoolObject> Pool => pool;

        /// <summary>
        /// The pool exists only after Start, so calling Allocate or Release before that
        /// dereferences a null pool.
        /// </summary>
        protected virtual void Start()
        {
            cachedGameObject = gameObject;
            InitializeObjectPool();
        }

        public virtual TPoolObject Allocate()
        {
            return pool.Allocate();
        }

        public virtual void Release(TPoolObject poolObject)
        {
            pool.Release(poolObject);
        }

        /// <summary>
        /// The release happens after the delay on this manager's coroutine; if the manager is
        /// disabled or destroyed first, the object is never released.
        /// </summary>
        public virtual void Release(TPoolObject poolObject, float time)
        {
            StartCoroutine(ReleaseOnDelay(poolObject, time));
        }

        private IEnumerator ReleaseOnDelay(TPoolObject poolObject, float time)
        {
            yield return new WaitForSeconds(time);
            Release(poolObject);
        }
    }
}
