/*
 * Shows an item inventory as a grid of slots kept in step with the ItemInventoryManager held by
 * GameStateManager. Two parallel lists carry the state: itemSlots holds every slot object in grid
 * order, and itemsValues holds the shown items and counts. Entry i is always drawn in slot i, so
 * filled slots form a run from the start of the grid. Manager events place new items in the first
 * free slot, update counts in place, remove items and repack the rest, or add empty slots.
 * Clicking a slot shows its item, or clears the detail panel when the slot is empty.
 */
using System;
using System.Collections.Generic;
using App;
using Gameplay.Character.Player.Input;
using Gameplay.Collectable;
using Gameplay.QuestSystem;
using Rewired;
using SaveSystem;
using SaveSystem.Manager;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;
using Utility;

namespace UI.Inventory
{
    public class InventoryController : DetailUIControllerBase<Item>
    {
        private enum Action
        {
            /// <summary>
            /// Its name, as text, is the input action name used to open and close the panel.
            /// </summary>
            DisplayInventory
        }

        [SerializeField] protected GridLayoutGroup gridLayoutGroup;

        private ItemInventoryManager itemInventoryManager;
        /// <summary>
        /// One entry per slot object, in grid order; it grows at start and with SlotsAddedEvent and
        /// is never shrunk.
        /// </summary>
        private List<ItemSlot> itemSlots = new List<ItemSlot>();
        /// <summary>
        /// Item and count pairs in display order; index lookups find an item's slot through
        /// Item.Equals.
        /// </summary>
        private List<ItemsValues> itemsValues = new List<ItemsValues>();

        protected override void Initialize()
        {
            itemInventoryManager = MonoBehaviourSingleton<GameStateManager>.Instance.ItemInventoryManager;
            itemInventoryManager.ItemAddedEvent += OnItemAdded;
            itemInventoryManager.ItemRemovedEvent += OnItemRemoved;
            itemInventoryManager.SlotsAddedEvent += OnSlotsAdded;
            
            base.Initialize();
        }

        protected override void OnApplicationQuit()
        {
            itemInventoryManager.ItemAddedEvent -= OnItemAdded;
            itemInventoryManager.ItemRemovedEvent -= OnItemRemoved;
            itemInventoryManager.SlotsAddedEvent -= OnSlotsAdded;
            
            base.OnApplicationQuit();
        }

        /// <summary>
        /// Clears every filled slot, with its click handler, and refills from itemsValues, closing
        /// the gap left by a removed item.
        /// </summary>
        private void SortInventory()
        {
            var filledItemSlots = itemSlots.FindAll(e => e.IsFilled);
            foreach (var itemSlot in filledItemSlots)
            {
                itemSlot.SlotSelectedEvent.RemoveAllListeners();
                // Each cleared slot first gets a null-click handler, so any slot left empty after
                // the refill clears the detail panel. Example: with A, B, C in slots 0 to 2 and B
                // removed, slots 0 and 2 are cleared here, then A is drawn in slot 0 and C in slot
                // 1, leaving slot 2 empty.
                itemSlot.SlotSelectedEvent.AddListener(() => OnItemClicked(null));
                itemSlot.RemoveItemProperties();
            }

            for (int i = 0; i < itemsValues.Count; i++)
            {
                var itemValue = itemsValues[i];
                AddItemValuesToSlot(itemValue, itemSlots[i]);
            }
        }

        public override void OpenUI()
        {
            // The detail panel is hidden while no items are shown, and shown again on a later open
            // once there are items.
            bool isInventoryEmpty = itemsValues.Count == 0;
            detailController.gameObject.SetActive(!isInventoryEmpty);
            base.OpenUI();
        }

        protected override void InitializeSlots()
        {
            // Every slot the manager reports is created first, so each stored item has a slot to
            // be drawn in.
            for (int i = 0; i < itemInventoryManager.GetInventorySlots(); i++)
            {
                itemSlots.Add(GenerateItemSlot());
            }

            var items = itemInventoryManager.ItemsCopy;
            int index = 0;
            
            // Items fill slots in the order that ItemsCopy enumerates them.
            foreach (var item in items)
            {
                var itemValues = new ItemsValues(item.Key, item.Value);
                
                AddItemValuesToSlot(itemValues, itemSlots[index]);
                itemsValues.Add(itemValues);
                
                index++;
            }
        }

        public override InputActionSet CreateUIOpenAction()
        {
            // Open and close use the same action name and the same DisplayUI handler.
            return new InputActionSet(DisplayUI, InputActionEventType.ButtonJustReleased,
                $"{Action.DisplayInventory}", Rewired.UpdateLoopType.Update);
        }
        
        public override InputActionSet CreateUICloseAction()
        {
            return new InputActionSet(DisplayUI, InputActionEventType.ButtonJustReleased,
                $"{Action.DisplayInventory}", Rewired.UpdateLoopType.Update);
        }

        private ItemSlot GenerateItemSlot()
        {
            // New slots are parented to the grid, which positions them, and keep a null-click
            // handler until an item is drawn in them.
            ItemSlot itemSlot = Instantiate(slotPrefab.gameObject, gridLayoutGroup.transform).GetComponent<ItemSlot>();

            itemSlot.SlotSelectedEvent.AddListener(() => OnItemClicked(null));
            return itemSlot;
        }

        private void AddItemValuesToSlot(ItemsValues itemValues, ItemSlot itemSlot)
        {
            itemSlot.SetItemProperties(itemValues.Item, itemValues.ItemCount);
            // Old listeners are removed first so that a slot reused for another item does not also
            // report the previous one.
            itemSlot.SlotSelectedEvent.RemoveAllListeners();
            itemSlot.SlotSelectedEvent.AddListener(() => OnItemClicked(itemValues.Item));
        }

        protected override GameObject GetFirstSlot()
        {
            // Needs at least one slot, which exists only if the manager reported a slot count
            // above zero or slots were added since.
            return itemSlots[0].gameObject;
        }

        private void OnItemClicked(Item item)
        {
            detailController.SetSelectedElement(item);
            audioManager.PlaySound(NavigateUISound.Id);
        }

        private void OnItemAdded(Item item, int count, InventoryItemEventType eventType)
        {
            switch (eventType)
            {
                case InventoryItemEventType.NEW:
                    ItemsValues itemValues = new ItemsValues(item, count);

                    // Filled slots form a run from the start, so index itemsValues.Count is the
                    // first free slot: with three items shown, the new item goes into slot 3.
                    AddItemValuesToSlot(itemValues, itemSlots[itemsValues.Count]);
                    itemsValues.Add(itemValues);
                    break;
                case InventoryItemEventType.UPDATED:
                    // Only the slot's count text is redrawn, found through the item's position in
                    // itemsValues.
                    var index = itemsValues.FindIndex(e => e.Item.Equals(item));
                    itemSlots[index].UpdateCount(count);
                    break;
            }
        }

        private void OnItemRemoved(Item item, int count, InventoryItemEventType eventType)
        {
            // The slot index equals the item's position in itemsValues, by the rule that entry i
            // is drawn in slot i.
            var index = itemsValues.FindIndex(e => e.Item.Equals(item));

            switch (eventType)
            {
                case InventoryItemEventType.REMOVED:
                    var itemSlot = itemSlots[index];

                    itemSlot.SlotSelectedEvent.RemoveAllListeners();
                    itemSlot.SlotSelectedEvent.AddListener(() => OnItemClicked(null));
                    itemSlot.RemoveItemProperties();
                    itemsValues.Remove(itemsValues[index]);
                    // Repacking closes the gap so that new items still go to slot
                    // itemsValues.Count.
                    SortInventory();
                    break;
                case InventoryItemEventType.UPDATED:
                    itemSlots[index].UpdateCount(count);
                    break;
            }
        }

        private void OnSlotsAdded(int count)
        {
            // New slots are appended after all the filled ones, so the run of filled slots stays
            // intact.
            for (int i = 0; i < count; i++)
            {
                itemSlots.Add(GenerateItemSlot());
            }
        }
    }
}
