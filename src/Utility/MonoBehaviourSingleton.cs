using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Base class to use the Singleton design pattern on a MonoBehaviour class type.
    /// </summary>
    public class MonoBehaviourSingleton<T> : MonoBehaviour where T : Component
    {
        /// <summary>
        /// Lazily resolves the instance: it first searches the scene, then creates a new GameObject
        /// carrying T if none exists.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    T instanceObject = FindExistingInstance();
                    if (instanceObject == null)
                    {
                        instanceObject = CreateNewInstance();
                    }
                    instance = instanceObject;
                }
                return instance;
            }
        }

        // Instance managed by singleton generic class.
        private static T instance;

        /// <summary>
        /// The first T to wake claims the instance; later duplicates destroy only their T
        /// component, and their GameObject stays.
        /// </summary>
        private void Awake()
        {
            T awoken = GetComponent<T>();
            if (instance == null)
            {
                instance = awoken;
                Debug.Log(
                    $"Initialize Singleton with type  <color=yellow>[{typeof(T).Name}]</color> in scene");
            }
            else if (awoken != instance)
            {
                Debug.Log(
                    $"Found a duplicated instance of a Singleton with type <color=yellow>[{typeof(T).Name}]</color> on GameObject {gameObject.name}");
                Destroy(awoken);
            }
        }

        private void OnDestroy()
        {
            // The static reference is not cleared here, so after destruction instance compares
            // equal to null under Unity's rules and the getter resolves again.
            if (instance == this)
            {
                Debug.Log($"Destroy() Singleton of type <color=yellow>[{typeof(T).Name}]</color>");
            }
        }

        /// <summary>
        /// Tries to find an instance of the singleton type on the scene.
        /// </summary>
        /// <returns>MonoBehaviourSingleton class instance.</returns>
        private static T FindExistingInstance()
        {
            T search = FindObjectOfType<T>();
            if (search == null)
            {
                return null;
            }

            Debug.Log(
                $"Found and assigned Singleton of type <color=yellow>[{typeof(T).Name}]</color>");
            return search;
        }

        /// <summary>
        /// Creates a new instance of the singleton type on the scene.
        /// </summary>
        /// <returns>MonoBehaviourSingleton class instance.</returns>
        private static T CreateNewInstance()
        {
            Debug.Log(
                $"Created Singleton of type <color=yellow>[{typeof(T).Name}]</color>");
            // The generated object is named after T so it can be picked out in the hierarchy.
            return new GameObject($"__{typeof(T).Name}__ (Singleton)").AddComponent<T>();
        }
    }
}
