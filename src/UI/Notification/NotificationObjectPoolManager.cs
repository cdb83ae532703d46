/*
 * Creates the notification pool with ten objects made ahead from the prefab and parented under
 * this object.
 */
using Utility.ObjectPool;

namespace UI.Notification
{
    public class NotificationObjectPoolManager : ObjectPoolManager<NotificationObjectPoolManager, NotificationBehaviour>
    {
        protected override void InitializeObjectPool()
        {
            const int preCreateCount = 10;
            pool = new ComponentObjectPool<NotificationBehaviour>(preCreateCount, prefab, cachedGameObject);
        }
    }
}
