using UnityEngine;

namespace SaveSystem.Manager.Common
{
    /// <summary>
    /// Listener side of an inventory, called after the inventory has changed.
    /// </summary>
    public interface IInventoryEventHandler<T>
    {
        void OnElementAdded(T element); // Notifies the listener that the item was succesfully added to the inventory
        void OnElementRemoved(T element); // Notifies the listener that the item was removed from the inventory
    }
}
