/*
 * Plain data holder mapping each of the player's items to its count, plus a slot limit that starts
 * at 18.
 */
using System.Collections.Generic;
using Gameplay.Collectable;

namespace SaveSystem.PlayerData
{
    public class ItemInventory
    {
        public Dictionary<Item, int> Items;
        public int InventorySlots;

        public ItemInventory()
        {
            Items = new Dictionary<Item, int>();
            InventorySlots = 18;
        }
    }
}
