/*
 * Holds the game's input manager and player manager, both created in Awake, and exposes the
 * player's item, quest and spell inventory managers by forwarding to the player manager. The
 * inventory properties read playerManager, so they return nothing usable before Awake has run. On
 * quit, every quest modification listener is removed from the quest event system.
 */
using UnityEngine;
using Gameplay.Dialogue;
using Gameplay.QuestSystem;
using SaveSystem.Manager;
using Utility;

namespace App {
    public class GameStateManager : MonoBehaviourSingleton<GameStateManager> {
        private PlayerManager playerManager;

        public SaveSystem.ItemInventoryManager ItemInventoryManager {
            get { return playerManager.ItemInventoryManager; }
        }

        public QuestInventoryManager QuestInventoryManager {
            get { return playerManager.QuestInventoryManager; }
        }

        public SpellInventoryManager SpellInventoryManager {
            get { return playerManager.SpellInventoryManager; }
        }

        public PlayerInputManager PlayerInputManager { get; private set; }

        private void Awake() {
            PlayerInputManager = new PlayerInputManager();
            playerManager = new PlayerManager();
        }

        private void OnApplicationQuit() {
            QuestEventSystem.Instance.RemoveAllQuestModificationListeners();
        }
    }
}
