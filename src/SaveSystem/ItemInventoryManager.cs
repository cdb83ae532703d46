/*
 * Wraps the player's ItemInventory with counted add and remove operations that enforce the slot
 * limit and raise events carrying the item's resulting count. The manager keeps a reference to the
 * inventory owned by Player, so every change writes straight into that player's data. Each
 * distinct item takes one slot, whatever its count.
 */
using System;
using System.Collections.Generic;
using Gameplay.Collectable;
using SaveSystem.PlayerData;
using SaveSystem.Manager;
using UnityEngine;
using Debug = UnityEngine.Debug;
using ArgumentException = System.ArgumentException;
using InvalidOperationException = System.InvalidOperationException;
using App.Helper;
using App.Exceptions;

namespace SaveSystem
{
    public class ItemInventoryManager
    {
        public delegate void OnInventoryChanged(Item item, int count, InventoryItemEventType eventType);
        public delegate void OnSlotsChanged(int count);
        public event OnInventoryChanged ItemAddedEvent;
        public event OnInventoryChanged ItemRemovedEvent;
        public event OnSlotsChanged SlotsAddedEvent;
        /// <summary>
        /// A new dictionary is built on every read, so changing it does not touch the inventory.
        /// </summary>
        public Dictionary<Item, int> ItemsCopy => new Dictionary<Item, int>(inventory.Items);
        private ItemInventory inventory;
        #region Init

        public ItemInventoryManager(Player player)
        {
            inventory = player.ItemInventory;
        }
        
        #endregion
        

        public void TryAddItem(Item item, int count)
        {
            var containsItem = inventory.Items.ContainsKey(item);

            // A slot is needed only for an item not yet held. For example, with 18 slots and 18
            // distinct items, adding a new item throws, while adding more of an item already held
            // still succeeds.
            if (!containsItem && inventory.Items.Count + 1 > GetInventorySlots())
            {
                throw new InventoryOverflowException("Inventory is full");
            }

            InventoryItemEventType eventType;
            if (!containsItem)
            {
                inventory.Items.Add(item, count);
                eventType = InventoryItemEventType.NEW;
            }
            else
            {
                inventory.Items[item] += count;
                eventType = InventoryItemEventType.UPDATED;
            }
            // Listeners receive the total after the change, not the amount added: holding 3 and
            // adding 2 reports 5 with UPDATED.
            ItemAddedEvent?.Invoke(item, inventory.Items[item], eventType);
            LogHelper.DebugEvent(nameof(ItemAddedEvent), $"Item: {item.name}, Count: {count}");
        }

        public bool TryRemoveItem(Item item, int count)
        {
            if (!inventory.Items.ContainsKey(item))
            {
                Debug.LogWarning($"The item {item.name} cannot be removed, because it does not exist.");
                return false;
            }

            InventoryItemEventType eventType;
            var inventoryItem = inventory.Items[item];
            // Worked cases, holding 5. Removing 5 deletes the entry and reports REMOVED. Removing
            // 2 leaves 3 and reports UPDATED. Removing 7 returns false with no event and no
            // change.
            if (inventoryItem - count == 0)
            {
                inventory.Items.Remove(item);
                eventType = InventoryItemEventType.REMOVED;
            }
            else if (inventoryItem - count > 0)
            {
                inventory.Items[item] -= count;
                eventType = InventoryItemEventType.UPDATED;
            }
            else
            {
                return false;
            }

            // In the REMOVED case the key is already gone, so the reported count falls back to 0.
            var newCount = inventory.Items.ContainsKey(item) ? inventory.Items[item] : 0;
            ItemRemovedEvent?.Invoke(item, newCount, eventType);
            LogHelper.DebugEvent(nameof(ItemRemovedEvent), $"Item: {item.name}, Count: {count}");
            
            return true;
        }

        public void AddInventorySlots(int addCount)
        {
            inventory.InventorySlots += addCount;
            // Listeners receive the new slot total, not addCount.
            SlotsAddedEvent?.Invoke(inventory.InventorySlots);
            LogHelper.DebugEvent(nameof(SlotsAddedEvent), $"Count: {addCount}");

        }

        public int GetInventorySlots()
        {
            return inventory.InventorySlots;
        }

        /// <summary>
        /// Returns false with currentCount 0 for an item never added or fully removed, because
        /// removal deletes the key rather than storing 0.
        /// </summary>
        public bool TryGetItemCount(Item item, out int currentCount)
        {
            if (inventory.Items.TryGetValue(item, out var count))
            {
                currentCount = count;
                return true;
            }
            
            currentCount = 0;
            return false;
        }
    }
}
