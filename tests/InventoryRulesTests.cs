/*
 * Tests the item inventory on its own: each test gets a fresh ItemInventoryManager, and every
 * added or removed event is recorded as a (name, count, type) tuple. The count in an event is the
 * item's new total, not the amount changed. The assembly attribute turns off xUnit's parallel
 * running for all test classes in this assembly, so classes that set shared static state such as
 * Engine.Output run one after another.
 */
using System.Collections.Generic;
using App.Exceptions;
using Gameplay.Collectable;
using SaveSystem;
using SaveSystem.Manager;
using SaveSystem.PlayerData;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class InventoryRulesTests
{
    private readonly ItemInventoryManager inventory = new ItemInventoryManager(new Player("Tester"));
    private readonly List<(string, int, InventoryItemEventType)> events = new List<(string, int, InventoryItemEventType)>();

    public InventoryRulesTests()
    {
        inventory.ItemAddedEvent += (item, count, type) => events.Add((item.name, count, type));
        inventory.ItemRemovedEvent += (item, count, type) => events.Add((item.name, count, type));
    }

    private static Item NewItem(string name) => Engine.Asset<Item>(name);

    [Fact]
    public void NewItemTakesASlotAndAgainStacksWithTheNewTotal()
    {
        Item herb = NewItem("Herb");
        inventory.TryAddItem(herb, 2);
        inventory.TryAddItem(herb, 3);

        // The second add reports 5, the total of 2 and 3, as UPDATED.
        Assert.Equal(new[] { ("Herb", 2, InventoryItemEventType.NEW), ("Herb", 5, InventoryItemEventType.UPDATED) }, events);
        Assert.Single(inventory.ItemsCopy);
    }

    [Fact]
    public void The19thDistinctItemOver18SlotsThrowsButStackingStillWorks()
    {
        List<Item> items = new List<Item>();
        for (int i = 0; i < 18; i++)
        {
            items.Add(NewItem("Item" + i));
            inventory.TryAddItem(items[i], 1);
        }

        // A nineteenth distinct item throws, but adding to an item already held still works, and
        // there stay 18 entries.
        Assert.Throws<InventoryOverflowException>(() => inventory.TryAddItem(NewItem("Extra"), 1));
        inventory.TryAddItem(items[0], 1);
        Assert.True(inventory.TryGetItemCount(items[0], out int count) && count == 2);
        Assert.Equal(18, inventory.ItemsCopy.Count);
    }

    [Fact]
    public void RemovingExactLessMoreOrMissing()
    {
        Item herb = NewItem("Herb");
        inventory.TryAddItem(herb, 5);
        events.Clear();

        // Asking for 6 of 5 fails and, as the event check below shows, raises no event.
        Assert.False(inventory.TryRemoveItem(herb, 6));
        Assert.True(inventory.TryRemoveItem(herb, 2));
        Assert.True(inventory.TryRemoveItem(herb, 3));
        Assert.False(inventory.TryRemoveItem(herb, 1));

        // Taking 2 then 3 from 5 leaves totals of 3 and then 0. Reaching 0 gives REMOVED and drops
        // the item, so its count can no longer be read.
        Assert.Equal(new[] { ("Herb", 3, InventoryItemEventType.UPDATED), ("Herb", 0, InventoryItemEventType.REMOVED) }, events);
        Assert.False(inventory.TryGetItemCount(herb, out _));
    }
}
