using System.Collections.Generic;
using UnityEngine;

namespace Utility.ObjectPool
{
    /// <summary>
    /// Generic object pool for instances that work with GameObject class type.
    /// </summary>
    public class GameObjectPool : IObjectPool<GameObject>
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
        public List<GameObject> AllPooledObjects => allPooledObjects;
        private List<GameObject> allPooledObjects = new List<GameObject>();

        /// <summary>
        /// Container that keeps track of all the instances being used.
        /// </summary>
        private HashSet<GameObject> unavailablePoolObjects = new HashSet<GameObject>();

        /// <summary>
        /// Prewarms poolSize inactive instances under parent; zero defers all creation to Allocate.
        /// </summary>
        public GameObjectPool(int poolSize, GameObject prefab, GameObject parent)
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
        public GameObject Allocate()
        {
            // Reuses the first instance not marked in use, in creation order.
            foreach (GameObject poolObject in allPooledObjects)
            {
                if (!unavailablePoolObjects.Contains(poolObject))
                {
                    poolObject.SetActive(true);
                    unavailablePoolObjects.Add(poolObject);
                    return poolObject;
                }
            }

            // When every instance is busy the pool grows by one; there is no upper bound.
            GameObject allocated = Create();
            unavailablePoolObjects.Add(allocated);
            allocated.transform.SetParent(parent.transform, false);
            allocated.SetActive(true);
            return allocated;
        }

        /// <summary>
        /// Releases the instance in order to be returned to the Object Pool.
        /// </summary>
        public void Release(GameObject poolObject)
        {
            // Deactivating before reparenting sends the object back under the owner in its
            // released state; removing an object not in use changes nothing in the set.
            poolObject.SetActive(false);
            poolObject.transform.SetParent(parent.transform, false);
            unavailablePoolObjects.Remove(poolObject);
        }

        /// <summary>
        /// Creates a new instance of the prefab.
        /// </summary>
        /// <returns>An instance of an object.</returns>
        private GameObject Create()
        {
            // Instantiated inactive so the object's enable logic only runs once Allocate activates
            // it.
            GameObject obj = Object.Instantiate(prefab, parent.transform, false);
            obj.SetActive(false);
            allPooledObjects.Add(obj);
            return obj;
        }
    }
}
