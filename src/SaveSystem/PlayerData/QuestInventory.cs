/*
 * Holds the player's quests in two lists, active and finished, both empty at creation.
 * QuestInventoryManager moves entries between them.
 */
using System.Collections.Generic;
using Gameplay.QuestSystem;

namespace SaveSystem.PlayerData
{
    public class QuestInventory
    {
        public List<Quest> Quests;
        public List<Quest> FinishedQuests;

        public QuestInventory()
        {
            Quests = new List<Quest>();
            FinishedQuests = new List<Quest>();
        }
    }
}
