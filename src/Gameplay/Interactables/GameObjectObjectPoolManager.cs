/*
 * Object pool manager for GameObjects, whose pool is a GameObjectPool built from 5, the inherited
 * prefab and cachedGameObject.
 */
using Utility.ObjectPool;

namespace Gameplay.Interactables
{
    public class GameObjectObjectPoolManager : ObjectPoolManager<GameObjectObjectPoolManager, UnityEngine.GameObject>
    {
        protected override void InitializeObjectPool()
        {
            pool = new GameObjectPool(5, prefab, cachedGameObject);
        }
    }
}
