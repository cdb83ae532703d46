/*
 * Keeps the player's active and finished quest lists in step with the quest event system. The
 * constructor subscribes AddQuest and RemoveQuest to that system's assign and finish events, so
 * quests arrive here through those events. A started quest goes into the active list, and a
 * finished one moves from the active list to the finished list, with an event raised at each step.
 * The Copy properties return new lists, so callers cannot alter the stored ones.
 */
using System.Collections.Generic;
using Gameplay.QuestSystem;
using Object = UnityEngine.Object;
using System;
using SaveSystem.PlayerData;
using App.Helper;
using App.Exceptions;
using UnityEngine;
using Utility;

namespace SaveSystem.Manager
{
    public class QuestInventoryManager
    {
        public delegate void OnQuestInventoryChanged(Quest quest);
        public event OnQuestInventoryChanged QuestAddedEvent;
        public event OnQuestInventoryChanged QuestFinishedEvent;
        public List<Quest> QuestsCopy => new List<Quest>(questInventory.Quests);
        public List<Quest> FinishedQuestsCopy => new List<Quest>(questInventory.FinishedQuests);
        private QuestInventory questInventory;
        
        public QuestInventoryManager(Player player)
        {
            this.questInventory = player.QuestInventory;
            MonoBehaviourSingleton<QuestEventSystem>.Instance.AssignQuestEvent += this.AddQuest;
            MonoBehaviourSingleton<QuestEventSystem>.Instance.FinishQuestEvent += this.RemoveQuest;
        }

        public void AddQuest(Quest quest)
        {
            // A quest that is already active throws. A quest whose TryStartQuest returns false is
            // dropped silently, with no event.
            if (!questInventory.Quests.Contains(quest))
            {
                if(quest.TryStartQuest())
                {
                    questInventory.Quests.Add(quest);
                    QuestAddedEvent?.Invoke(quest);
                    LogHelper.DebugEvent("QuestStartedEvent", $"Started {quest.name} with first objective {quest.CurrentQuestObjective.Description}");
                }
            }
            else
            {
                throw new QuestInventoryMismatchException($"Quest {quest.Title} already exists in the quest inventory.");
            }
        }

        public void RemoveQuest(Quest quest)
        {
            // Finishing the same quest twice throws. A quest that was never active passes this
            // check but fails the Contains test below, so it is ignored.
            if (!questInventory.FinishedQuests.Contains(quest))
            {
                // The quest leaves the active list only once it has finished, so a failed finish
                // keeps it active.
                if(questInventory.Quests.Contains(quest) && quest.TryFinishQuest())
                {
                    questInventory.Quests.Remove(quest);
                    questInventory.FinishedQuests.Add(quest);
                    QuestFinishedEvent?.Invoke(quest);
                    LogHelper.DebugEvent(nameof(QuestFinishedEvent), $"Finished Quest {quest.name} with last objective {quest.CurrentQuestObjective.Description}");
                }
            }
            else
            {
                throw new QuestInventoryMismatchException($"Quest {quest.Title} does not exist in the quest inventory.");
            }
        }
    }
}
