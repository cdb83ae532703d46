using UnityEngine;

namespace Gameplay.Collectable
{
    /// <summary>
    /// An item the player can collect; its type tells how inventory and quests treat it.
    /// </summary>
    public class Item : CollectableBase
    {
        [Header("Item Settings")]
        public ItemType Type;
    }
}
