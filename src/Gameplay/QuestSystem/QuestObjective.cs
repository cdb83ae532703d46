/*
 * Base for quest objective assets. Subclasses subscribe to a game event in Initialize and call
 * Evaluate when the event matches. Complete then unsubscribes through Terminate, marks the
 * objective completed and raises QuestObjectiveCompleted, which the owning quest uses to progress.
 * ResetValues runs on enable and whenever a quest takes the objective as its parent.
 */
using System;
using App.Helper;
using UnityEngine;

namespace Gameplay.QuestSystem
{
    public abstract class QuestObjective : ScriptableObject
    {
        [Tooltip("Describes what needs to be done in this objective.")]
        [TextArea(10, 20)]
        public string Description;
        
        /// <summary>
        /// True between Initialize and completion. Subclasses check it so they never subscribe
        /// twice.
        /// </summary>
        protected bool initialized;
        
        public bool Completed { get; protected set; }
        public Quest QuestParent { get; private set; }
        public string Id { get; private set; }

        public event Action QuestObjectiveCompleted;


        private void OnEnable()
        {
            ResetValues();
        }

        protected virtual void ResetValues()
        {
            Completed = false;
            initialized = false;
        }

        public void AssignQuestParent(Quest quest)
        {
            ResetValues();
            // A parent with a different Id is rejected with an error, although the flags were
            // already reset above. The same Id, as on an instantiated copy of the quest, is
            // accepted.
            if (QuestParent && QuestParent.Id != quest.Id)
            {
                Debug.LogError("Has already a assigned Quest. Please check if there has been a mistake or this is desired.");
                return;
            }

            QuestParent = quest;
            Id = QuestParent.Id;
            Debug.Log("Assigned QuestObjective " + name + " to QuestParent " + QuestParent.name);
        }

        public virtual void Initialize()
        {
            initialized = true;
        }

        protected virtual void Terminate()
        {
            
        }

        protected virtual void Evaluate()
        {
            Complete();
        }
        
        private void Complete()
        {
            // Terminate only runs while initialized, so the listener is removed once per
            // Initialize.
            if (initialized)
            {
                Terminate();
            }

            Completed = true;
            initialized = false;
            LogHelper.DebugEvent("QuestUpdateEvent", "Completed QuestObjective " + Description, LoggerColor.green);
            // Raised after Completed is set, so ProgressQuest already sees this objective as
            // completed.
            QuestObjectiveCompleted?.Invoke();
        }
    }
}
