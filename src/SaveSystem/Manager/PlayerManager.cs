using System;
using Gameplay;
using Object = UnityEngine.Object;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using SaveSystem.PlayerData;
using UnityEngine;

namespace SaveSystem.Manager
{
    /// <summary>
    /// Owns the current player and the inventory managers built over it.
    /// </summary>
    public class PlayerManager
    {
        private Player player;
        public ItemInventoryManager ItemInventoryManager;
        public QuestInventoryManager QuestInventoryManager;
        public SpellInventoryManager SpellInventoryManager;

        public PlayerManager()
        {
            CreateNewPlayer("User");
        }

        /// <summary>
        /// A new player replaces the old one, and all three managers are rebuilt so they point at
        /// the new inventories.
        /// </summary>
        public void CreateNewPlayer(string username)
        {
            if (player != null)
            {
                Debug.LogWarning($"Player {player.Name} will be overwritten with Player {username}...");
            }
            player = new Player(username);
            ItemInventoryManager = new ItemInventoryManager(player);
            // Each QuestInventoryManager subscribes to the quest events at build time and is never
            // unsubscribed, so managers from earlier players keep receiving them.
            QuestInventoryManager = new QuestInventoryManager(player);
            SpellInventoryManager = new SpellInventoryManager(player);
        }

        public string GetPlayerName()
        {
            return player.Name;
        }

        public void SetPlayerName(string playerName)
        {
            player.Name = playerName;
        }
    }
}
