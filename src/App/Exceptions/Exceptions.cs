using System;

namespace App.Exceptions {
    /// <summary>
    ///     Exception handling for when the player's inventory has exceeded the inventory limit.
    /// </summary>
    public class InventoryOverflowException : Exception {
        /// <summary>
        /// Only a message constructor exists, so no inner exception can be chained.
        /// </summary>
        public InventoryOverflowException(string message) : base(message) { }
    }

    /// <summary>
    ///     Exception used to check for redundant data between both the ItemInventory and QuestInventory in SaveManager.
    ///     If the amount of Item quest does not match the reference item quest, this exception will be triggered.
    /// </summary>
    public class QuestInventoryMismatchException : Exception {
        /// <summary>
        /// Only a message constructor exists, so no inner exception can be chained.
        /// </summary>
        public QuestInventoryMismatchException(string message) : base(message) { }
    }
}
