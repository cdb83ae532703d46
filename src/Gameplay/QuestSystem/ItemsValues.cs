/*
 * Serializable pair of an item and a count, used for objective requirements and quest reward
 * items.
 */
using System;
using Gameplay.Collectable;

namespace Gameplay.QuestSystem
{
    [Serializable]
    public class ItemsValues
    {
        public Item Item;
        public int ItemCount;

        public ItemsValues(Item item, int itemCount)
        {
            Item = item;
            ItemCount = itemCount;
        }
    }
}
