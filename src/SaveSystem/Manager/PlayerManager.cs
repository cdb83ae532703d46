/*
 * Owns the single current Player and the three inventory managers built around that player's data.
 * The constructor at once creates a player named "User". CreateNewPlayer replaces the player and
 * all three managers together, so any old manager reference kept elsewhere still points at the
 * previous player's inventories.
 */
using System;
using Gameplay;
using Gameplay.QuestSystem;
using Object = UnityEngine.Object;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using SaveSystem.PlayerData;
using UnityEngine;
using Utility;

namespace SaveSystem.Manager
{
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

        public void CreateNewPlayer(string username)
        {
            // On the first call, from the constructor, player is null, so there are no earlier
            // quest subscriptions to remove.
            if (player != null)
            {
                Debug.LogWarning($"Player {player.Name} will be overwritten with Player {username}...");
                MonoBehaviourSingleton<QuestEventSystem>.Instance.AssignQuestEvent -= QuestInventoryManager.AddQuest;
                MonoBehaviourSingleton<QuestEventSystem>.Instance.FinishQuestEvent -= QuestInventoryManager.RemoveQuest;
            }
            player = new Player(username);
            ItemInventoryManager = new ItemInventoryManager(player);
            // Each QuestInventoryManager subscribes to the quest events at build time; the earlier
            // player's manager is unsubscribed above, so only the current one receives them.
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
