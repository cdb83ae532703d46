using System.Collections.Generic;
using Gameplay.Character.NPC;
using Gameplay.Interactables;
using UnityEngine;
using Utility;
using Yarn.Unity;

namespace Gameplay.QuestSystem
{
    /// <summary>
    /// Provides commands to be used in combination with the quest system. Assign these commands to a NPCInteractable, which holds an YarnData component.
    /// The YarnData contains StartNode which is accessed by this Controller.
    /// </summary>
    public class QuestController : MonoBehaviour
    {
        /// <summary>
        /// Holds runtime copies, so progress never writes into the shared quest assets.
        /// </summary>
        private readonly List<Quest> quests = new List<Quest>();

        private NPCSettings npcSettings;
        private QuestEventSystem questEventSystem;
        private Quest currentQuest;
        /// <summary>
        /// Index of currentQuest in quests. Quests are handed out strictly in the order the NPC
        /// settings list them.
        /// </summary>
        private int position;
        /// <summary>
        /// The NPC's start node as it was before any quest moved it.
        /// </summary>
        private string startNode;

        private void Start()
        {
            // Requires an NPCController on the same GameObject with at least one quest. quests[0]
            // below would fail on an empty list.
            npcSettings = GetComponent<NPCController>().NPCSettings;
            startNode = npcSettings.YarnData.StartNode;
            foreach (var quest in npcSettings.Quests)
            {
                quests.Add(Instantiate(quest));
            }
            // A copy's required quest is the copy that progresses, not the shared asset.
            foreach (var quest in quests)
            {
                quest.RequiredQuest = quests.Find(copy => quest.RequiredQuest && copy.Id == quest.RequiredQuest.Id) ?? quest.RequiredQuest;
            }
            questEventSystem = MonoBehaviourSingleton<QuestEventSystem>.Instance;
            questEventSystem.FinishQuestEvent += OnQuestFinish;

            currentQuest = quests[position];
            // Obtain objectives start listening for items before the quest is assigned.
            currentQuest.InitializeObtainObjectives();
        }

        /// <summary>
        /// The NPC settings and the objectives are shared assets, so a destroyed NPC puts its start
        /// node back and destroys its quest copies, which then stop listening to the objectives.
        /// </summary>
        private void OnDestroy()
        {
            questEventSystem.FinishQuestEvent -= OnQuestFinish;
            npcSettings.YarnData.StartNode = startNode;
            foreach (var quest in quests)
            {
                Destroy(quest);
            }
        }

        /// <summary>
        /// Assigns the in Quest specified node from the StartNode.
        /// </summary>
        [YarnCommand("assign_quest")]
        public void AssignQuest()
        {
            questEventSystem.OnQuestAssign(currentQuest);
            // Later dialogues with this NPC open at the quest's progress node.
            npcSettings.YarnData.StartNode = currentQuest.ProgressNode;
        }

        /// <summary>
        /// Defines that the evaluation process has started. Use this if you have a message such as "What... you didn't bring ...Items?".
        /// </summary>
        [YarnCommand("start_evaluation")]
        public void StartEvaluationProcess()
        {
            currentQuest.IsInEvaluationProcess = true;
        }

        /// <summary>
        /// Evaluates the current quest based on the objective. Only works when the quest is currently on the last quest objective.
        /// </summary>
        [YarnCommand("evaluate_quest")]
        public void EvaluateObjectives()
        {
            // Does nothing before the last objective or while it is incomplete, so the dialogue
            // can be run safely at any time.
            if (currentQuest.IsAtLastObjective() && currentQuest.CurrentQuestObjective.Completed)
            {
                currentQuest.ConcludedLastObjective = true;
                currentQuest.ProgressQuest();
            }
        }

        private void OnQuestFinish(Quest quest)
        {
            // Every controller receives every finish event, so quests are matched by Id.
            if (currentQuest.Id != quest.Id)
            {
                return;
            }
            
            // Only acts if TryFinishQuest has run through a listener first. Otherwise the NPC
            // keeps the progress node.
            if (currentQuest.IsQuestFinished())
            {
                npcSettings.YarnData.StartNode = currentQuest.CompleteNode;
                currentQuest.IsInEvaluationProcess = false;
                if (HasNextQuest())
                {
                    // After the last quest, currentQuest stays on the finished quest and the
                    // complete node stays set.
                    currentQuest = quests[++position];
                    currentQuest.InitializeObtainObjectives();
                }
            }
        }

        private bool HasNextQuest()
        {
            return quests != null && position < quests.Count - 1;
        }
    }
}
