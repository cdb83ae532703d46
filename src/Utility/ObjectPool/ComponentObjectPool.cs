using System.Collections.Generic;
using UnityEngine;

namespace Utility.ObjectPool
{
    /// <summary>
    /// Generic object pool for instances that work with Component class type.
    /// </summary>
    public class ComponentObjectPool<T> : IObjectPool<T> where T : Component
    {
        /// <summary>
        /// GameObject prefab used to instantiate new objects.
        /// </summary>
        private GameObject prefab;
		
        /// <summary>
        /// Parent object that will own all instances of the Pool.
        /// </summary>
        private GameObject parent;

        /// <summary>
        /// Container that keeps track of all instances of the pool.
        /// </summary>
        public List<T> AllPooledObjects => allPooledObjects;
        private List<T> allPooledObjects = new List<T>();

        /// <summary>
        /// Container that keeps track of all the instances being used.
        /// </summary>
        private HashSet<T> unavailablePoolObjects = new HashSet<T>();

        /// <summary>
        /// Prewarms poolSize inactive instances under parent; a size of zero leaves creation to
        /// Allocate.
        /// </summary>
        public ComponentObjectPool(int poolSize, GameObject prefab, GameObject parent)
        {
            this.prefab = prefab;
            this.parent = parent;

            for (int i = 0; i < poolSize; i++)
            {
                Create();
            }
        }

        /// <summary>
        /// Gets an instance of the pool.
        /// </summary>
        /// <returns>Pooled instance.</returns>
        public T Allocate()
        {
            // Does a linear scan for the first instance not marked in use, so cost grows with the
            // pool size.
            foreach (T poolObject in allPooledObjects)
            {
                if (!unavailablePoolObjects.Contains(poolObject))
                {
                    poolObject.gameObject.SetActive(true);
                    unavailablePoolObjects.Add(poolObject);
                    return poolObject;
                }
            }

            // When every instance is busy the pool grows by one; there is no upper bound.
            T instance = Create();
            unavailablePoolObjects.Add(instance);
            instance.gameObject.transform.SetParent(parent.transform, false);
            instance.gameObject.SetActive(true);
            return instance;
        }

        /// <summary>
        /// Releases the instance in order to be returned to the Object Pool.
        /// </summary>
        public void Release(T poolObject)
        {
            // Reparents to the pool owner, undoing any reparenting done while the object was in
            // use. Releasing an object that is not in use only deactivates it again.
            poolObject.gameObject.SetActive(false);
            poolObject.gameObject.transform.SetParent(parent.transform, false);
            unavailablePoolObjects.Remove(poolObject);
        }

        /// <summary>
        /// Creates a new instance of the prefab.
        /// </summary>
        /// <returns>An instance of an object.</returns>
        private T Create()
        {
            // Instantiated inactive, so Awake and OnEnable on the prefab's scripts wait until
            // Allocate activates it.
            GameObject obj = Object.Instantiate(prefab, parent.transform, false);
            obj.SetActive(false);
            // The prefab must carry T on its root; otherwise null is stored in the pool.
            T component = obj.GetComponent<T>();
            allPooledObjects.Add(component);
            return component;
        }
    }
}
