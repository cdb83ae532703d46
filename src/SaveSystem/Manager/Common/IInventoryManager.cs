using UnityEngine;

namespace SaveSystem.Manager.Common
{
    // T represents the objects we are using
    public interface IInventoryManager<T>
    {
        /// <summary>
        /// Callers learn the outcome from the event handler, since these methods return nothing.
        /// </summary>
        void TryAdd(T element); // Add the item only if it doesn't exist
        void TryRemove(T element); // Removes the item only if there are enough resources
    }
}
