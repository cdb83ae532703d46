/*
 * Quest asset that steps through an ordered list of objectives. OnEnable resets its state and
 * subscribes ProgressQuest to each objective's completion. TryStartQuest initializes the first
 * objective, and each completion advances to and initializes the next. On the last objective, the
 * finish event is only raised once ConcludedLastObjective has been set from outside.
 * TryFinishQuest then marks the quest finished and grants its reward items. Progress and position
 * belong to each quest instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Helper;
using Gameplay.Collectable;
using UnityEngine;
using Utility;
using Utils;

namespace Gameplay.QuestSystem
{
    [CreateAssetMenu(fileName = "newQuest", menuName = "Calvomex/QuestSystem/Quest")]
    public class Quest : ScriptableObject
    {
        /// <summary>
        /// QuestObjectives are atomic interactions such as talking to a character, obtaining specific item...
        /// All objectives need to be completed to finish a quest.
        /// The order of the objectives are important since they will define in which order the player needs to complete those objectives.
        /// </summary>
        [Tooltip("QuestObjectives are atomic interactions such as talking to a character, obtaining specific item...\n" +
                 "All objectives need to be completed to finish a quest.\n" +
                 "The order of the objectives are important since they will define in which order the player needs to complete those objectives.")]
        public List<QuestObjective> QuestObjectives = new List<QuestObjective>();
        
        [Utils.ScriptableObjectId]
        public string Id;
        public string Title;
        [TextArea(20, 40)] 
        public string Description;
        [Tooltip("Can be null if quest can be started without a required quest.")]
        public Quest RequiredQuest;
        
        [Header("Yarn Dialogue Settings")]
        
        [Tooltip("Nodes for YarnSpinner based on current progress of QuestObjective")]
        public string ProgressNode = "Progress";
        public string CompleteNode = "Complete";
        
        [Header("Reward Item Settings")]
        
        public List<ItemsValues> RewardItems = new List<ItemsValues>();

        
        /// <summary>
        /// NotStarted, InProgress or Finished. Only ResetValues, TryStartQuest and TryFinishQuest
        /// change it.
        /// </summary>
        private QuestProgress questProgress;
        /// <summary>
        /// Index of CurrentQuestObjective in QuestObjectives. It only moves forward, one step per
        /// completed objective.
        /// </summary>
        private int position;
        
        public QuestObjective CurrentQuestObjective { get; private set; }

        /// <summary>
        /// Set by the evaluate_quest dialogue command, or by the quest pickup that hands the quest out.
        /// Without it the quest cannot finish even when every objective is completed.
        /// </summary>
        public bool ConcludedLastObjective { get; set; }
        /// <summary>
        /// Set by the start_evaluation dialogue command. SupplyObjective reads it to decide whether
        /// a dialogue start should check for supplied items.
        /// </summary>
        public bool IsInEvaluationProcess { get; set; }


        private void OnEnable()
        {
            // Resetting first means every loaded or instantiated copy begins not started, at
            // position 0.
            ResetValues();
            foreach (var currentQuestObjective in QuestObjectives)
            {
                // Counts objectives that share this one's asset name. A duplicate stops the whole
                // loop: for [A, B, A], the first A already counts 2, so no objective gets a parent
                // or a subscription.
                var count = QuestObjectives.Count(questObjective => questObjective.name == currentQuestObjective.name);
                if (count > 1)
                {
                    return;
                }
                // AssignQuestParent also resets the objective's completed and initialized flags.
                currentQuestObjective.AssignQuestParent(this);
                currentQuestObjective.QuestObjectiveCompleted += ProgressQuest;
            }
        }

        /// <summary>
        /// A destroyed copy stops listening to the shared objectives.
        /// </summary>
        private void OnDisable()
        {
            foreach (var questObjective in QuestObjectives)
            {
                questObjective.QuestObjectiveCompleted -= ProgressQuest;
            }
        }

        public void ResetValues()
        {
            questProgress = QuestProgress.NotStarted;
            position = 0;
            // An empty objective list leaves CurrentQuestObjective null.
            CurrentQuestObjective = QuestObjectives.Count > position ? QuestObjectives[position] : null;
            ConcludedLastObjective = false;
            IsInEvaluationProcess = false;
        }

        public bool TryStartQuest()
        {
            // An empty list is logged as an error, and such a quest never starts.
            if (QuestObjectives.Count < 1)
            {
                Debug.LogError("Quest " + name + " has no objectives.");
                return false;
            }

            // The prerequisite quest must already be finished. A null RequiredQuest means there is
            // no prerequisite.
            if (RequiredQuest != null && !RequiredQuest.IsQuestFinished())
            {
                return false;
            }

            if (QuestHasNotStarted())
            {
                CurrentQuestObjective = QuestObjectives[position];
                // Only the current objective is initialized. Later ones stay unsubscribed until
                // the quest reaches them.
                CurrentQuestObjective.Initialize();
                questProgress = QuestProgress.InProgress;
                // Obtain objectives are initialized early by InitializeObtainObjectives and can
                // complete before the quest reaches them. Their completion is raised again here so
                // ProgressQuest can move past them.
                EvaluateObtainObjectiveEdgeCase(CurrentQuestObjective);

                return true;
            }

            return false;
        }

        public bool TryFinishQuest()
        {
            // A finished quest returns true again without granting rewards a second time.
            if (IsQuestFinished())
            {
                return true;
            }

            // Finishing needs all of these: the quest in progress, the current objective
            // completed, the position on the last objective, and ConcludedLastObjective set.
            if (!IsQuestInProgress() || !CurrentQuestObjective.Completed || !IsLastObjectiveSatisfied())
            {
                return false;
            }
            
            // Rewards are granted only on this transition to Finished.
            questProgress = QuestProgress.Finished;
            GrantRewardItems();

            return true;

        }


        public void ProgressQuest()
        {
            // An advance to the next objective ends the call. A quest that has not started or is
            // already finished ignores completions from its objectives. For objectives [Talk,
            // Supply] at Talk, completing Talk moves to Supply and returns here.
            if (TryProgressQuestObjectives() || QuestHasNotStarted() || IsQuestFinished())
            {
                return;
            }

            // Raising the finish event does not change questProgress. Only TryFinishQuest sets it
            // to Finished.
            if (QuestObjectives.All(questObjective => questObjective.Completed) && IsLastObjectiveSatisfied())
            {
                MonoBehaviourSingleton<QuestEventSystem>.Instance.OnQuestFinish(this);
            }
        }

        /// <summary>
        /// Initializes every obtain objective at once, so item pickups are counted even before the
        /// quest or that objective is current.
        /// </summary>
        public void InitializeObtainObjectives()
        {
            foreach (var questObjective in QuestObjectives)
            {
                if (questObjective is ObtainObjective obtainObjective)
                {
                    obtainObjective.Initialize();
                }
            }
        }

        public bool QuestHasNotStarted()
        {
            return questProgress == QuestProgress.NotStarted;
        }

        public bool IsQuestInProgress()
        {
            return questProgress == QuestProgress.InProgress;
        }

        public bool IsQuestFinished()
        {
            return questProgress == QuestProgress.Finished;
        }

        public bool IsAtLastObjective()
        {
            // With an empty list this compares against -1, so it is false at position 0.
            return position == QuestObjectives.Count - 1;
        }

        private bool TryProgressQuestObjectives()
        {
            if (!IsQuestInProgress() || !CurrentQuestObjective.Completed || !HasNextQuestObjective())
            {
                return false;
            }

            // The pre-increment moves position before indexing. HasNextQuestObjective keeps the
            // index in range.
            CurrentQuestObjective = QuestObjectives[++position];
            CurrentQuestObjective.Initialize();
            LogHelper.DebugEvent("QuestUpdateEvent", "Started new objective " + CurrentQuestObjective.Description + " on Quest " + name, LoggerColor.green);
            EvaluateObtainObjectiveEdgeCase(CurrentQuestObjective);

            return true;
        }

        private void EvaluateObtainObjectiveEdgeCase(QuestObjective questObjective)
        {
            if (questObjective is ObtainObjective obtainObjective && obtainObjective.Completed)
            {
                // PostEvaluate only evaluates again if the obtained count still meets the
                // requirement.
                obtainObjective.PostEvaluate();
            }
        }

        private void GrantRewardItems()
        {
            foreach (var itemsValues in RewardItems)
            {
                // Each reward pair is added in list order with its configured count.
                MonoBehaviourSingleton<App.GameStateManager>.Instance.ItemInventoryManager.TryAddItem(itemsValues.Item, itemsValues.ItemCount);
            }
        }

        private bool HasNextQuestObjective()
        {
            // True while a later objective exists. With 3 objectives, positions 0 and 1 have a
            // next one and position 2 does not.
            return QuestObjectives != null && position < QuestObjectives.Count - 1;
        }

        private bool IsLastObjectiveSatisfied()
        {
            // Requires both being on the final objective and ConcludedLastObjective having been
            // set from outside.
            return IsAtLastObjective() && ConcludedLastObjective;
        }
    }
}
