/*
 * Shows quests as slots in two vertical lists, active and finished, kept in step with the
 * QuestInventoryManager held by GameStateManager. Each quest maps to one slot object, held in
 * questSlots while active and moved into finishedQuestSlots, and under the finished list, when the
 * quest finishes. Start events create a slot in the active list and finish events move it, so a
 * quest must have an active slot before its finish is handled. Clicking a slot shows that quest in
 * the detail panel.
 */
using System.Collections.Generic;
using App;
using Gameplay.Character.Player.Input;
using Gameplay.QuestSystem;
using JetBrains.Annotations;
using Rewired;
using SaveSystem.Manager;
using UI.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utility;

namespace UI.Quest
{
    public class QuestUIController : DetailUIControllerBase<Gameplay.QuestSystem.Quest>
    {
        private enum Action
        {
            DisplayQuest
        }
        
        [SerializeField] private VerticalLayoutGroup verticalLayoutGroup;
        [SerializeField] private VerticalLayoutGroup finishedQuestVerticalLayoutGroup;

        private QuestInventoryManager questInventoryManager;

        private Dictionary<Gameplay.QuestSystem.Quest, QuestSlot> questSlots;
        private Dictionary<Gameplay.QuestSystem.Quest, QuestSlot> finishedQuestSlots;

        /// <summary>
        /// Clears the detail panel before selecting the first slot, so no earlier quest stays
        /// shown.
        /// </summary>
        public void SetFirstSlot()
        {
            detailController.SetSelectedElement(null);
            SetFirstSlotSelected();
        }

        protected override void Initialize()
        {
            questInventoryManager = MonoBehaviourSingleton<GameStateManager>.Instance.QuestInventoryManager;
            // Both maps are created before the events are subscribed, so they exist for the first
            // quest event.
            questSlots = new Dictionary<Gameplay.QuestSystem.Quest, QuestSlot>();
            finishedQuestSlots = new Dictionary<Gameplay.QuestSystem.Quest, QuestSlot>();
            
            questInventoryManager.QuestAddedEvent += OnQuestStart;
            questInventoryManager.QuestFinishedEvent += OnQuestFinish;

            base.Initialize();
        }

        protected override void OnApplicationQuit()
        {
            questInventoryManager.QuestAddedEvent -= OnQuestStart;
            questInventoryManager.QuestFinishedEvent -= OnQuestFinish;

            base.OnApplicationQuit();
        }

        /// <summary>
        /// Finished quests are first built as active slots, the same as any quest, and then moved
        /// as a finish event would move them.
        /// </summary>
        protected override void InitializeSlots()
        {
            List<Gameplay.QuestSystem.Quest> quests = questInventoryManager.QuestsCopy;
            List<Gameplay.QuestSystem.Quest> finishedQuests = questInventoryManager.FinishedQuestsCopy;
            
            GenerateSlotsByQuests(quests);
            GenerateSlotsByQuests(finishedQuests);
            // Each OnQuestFinish call needs the active slot that the line above just created for
            // that quest.
            finishedQuests.ForEach(OnQuestFinish);
        }

        public override InputActionSet CreateUIOpenAction()
        {
            return new InputActionSet(DisplayUI, InputActionEventType.ButtonJustReleased,
                $"{Action.DisplayQuest}", Rewired.UpdateLoopType.Update);
        }
        
        public override InputActionSet CreateUICloseAction()
        {
            return new InputActionSet(DisplayUI, InputActionEventType.ButtonJustReleased,
                $"{Action.DisplayQuest}", Rewired.UpdateLoopType.Update);
        }

        /// <summary>
        /// Prefers the active list and falls back to the finished list when the active one is not
        /// active in the hierarchy. GetChild(0) on an empty list throws, which is caught, logged as
        /// a warning and turned into null.
        /// </summary>
        protected override GameObject GetFirstSlot()
        {
            try
            {
                if (verticalLayoutGroup.gameObject.activeInHierarchy)
                {
                    return verticalLayoutGroup.transform.GetChild(0).gameObject;
                }

                if (finishedQuestVerticalLayoutGroup.gameObject.activeInHierarchy)
                {
                    return finishedQuestVerticalLayoutGroup.transform.GetChild(0).gameObject;
                }

                return null;
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("There is no quest in the quest inventory. " + e.Message);
                return null;
            }
        }

        private void GenerateSlotsByQuests(List<Gameplay.QuestSystem.Quest> quests)
        {
            foreach (var quest in quests)
            {
                GenerateQuestSlot(quest);
            }
        }
        
        private void OnQuestStart([NotNull] Gameplay.QuestSystem.Quest quest)
        {
            GenerateQuestSlot(quest);
        }
        
        private void OnQuestFinish([NotNull] Gameplay.QuestSystem.Quest quest)
        {
            // The dictionary indexer throws if the quest has no active slot, so a quest's finish
            // must follow its start.
            UpdateQuestSlot(quest, questSlots[quest]);
        }

        private void GenerateQuestSlot([NotNull] Gameplay.QuestSystem.Quest quest)
        {
            // Every new slot goes into the active list; a finish moves it later.
            var questSlot = Instantiate(slotPrefab.gameObject, verticalLayoutGroup.transform)
                .GetComponent<QuestSlot>();
            questSlot.SetQuest(quest);

            questSlot.SlotSelectedEvent.AddListener(() => OnQuestClicked(quest));
            // Dictionary.Add throws for a quest already in the map, so each quest gets at most one
            // slot.
            questSlots.Add(quest, questSlot);
        }

        private void OnQuestClicked([NotNull] Gameplay.QuestSystem.Quest quest)
        {
            detailController.SetSelectedElement(quest);
            audioManager.PlaySound(NavigateUISound.Id);
        }

        private void UpdateQuestSlot([NotNull] Gameplay.QuestSystem.Quest quest, [NotNull] QuestSlot questSlot)
        {
            questSlots.Remove(quest);
            // The same slot object is reparented rather than rebuilt, so its click handler still
            // selects the quest.
            questSlot.transform.SetParent(finishedQuestVerticalLayoutGroup.transform);
            finishedQuestSlots.Add(quest, questSlot);
        }
    }
}
