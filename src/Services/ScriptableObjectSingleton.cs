/*
 * Base for asset-backed singletons. The first read of Instance loads the asset whose Addressables
 * key equals the concrete type's name, blocks until it is loaded, then calls Initialize. Later
 * reads return the cached object.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Services
{
    public abstract class ScriptableObjectSingleton<T> : ScriptableObject where T : ScriptableObjectSingleton<T>
    {
        private static T instance;
        public static T Instance 
        {
            get 
            {
                if (instance != null)
                {
                    return instance;
                }
                instance = Addressables.LoadAssetAsync<T>(typeof(T).Name).WaitForCompletion();
                instance.Initialize();
                
                return instance;
            }
        }

        protected virtual void Initialize()
        {
        }
    }
}
