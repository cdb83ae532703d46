/*
 * Singleton hub for quest events. The assign and finish events wrap private events whose add and
 * remove accessors also record each handler in a list, so RemoveAllQuestModificationListeners can
 * unsubscribe them all at once. OnQuestAssign and OnQuestFinish invoke their event, then show a
 * top notification and play a sound. A QuestInventoryMismatchException thrown by a handler is
 * logged, and the notification and sound are skipped. Goto triggers are relayed through a plain
 * Action event.
 */
using System;
using System.Collections.Generic;
using App.Exceptions;
using App.Helper;
using SoundSystem;
using UI.Notification;
using UnityEngine;
using Utility;

namespace Gameplay.QuestSystem
{
    public class QuestEventSystem : MonoBehaviourSingleton<QuestEventSystem>
    {
        /// <summary>
        /// Invokes a transmission with <code>Quest</code> as parameter.
        /// <code>Quest</code> represents the quest that was modified.
        /// </summary>
        public delegate void OnQuestModification(Quest quest);
        
        /// <summary>
        /// Mirrors the handlers added to the assign event, in subscription order. A handler added
        /// twice appears twice, and each remove drops one entry.
        /// </summary>
        private readonly List<OnQuestModification> questAssignedDelegates = new List<OnQuestModification>();
        private readonly List<OnQuestModification> questFinishedDelegates = new List<OnQuestModification>();

        private event OnQuestModification ActualAssignQuestEvent;
        /// <summary>
        /// Callers subscribe here. The accessors keep the private event and its tracking list in
        /// step.
        /// </summary>
        public event OnQuestModification AssignQuestEvent
        {
            add
            {
                ActualAssignQuestEvent += value;
                questAssignedDelegates.Add(value);
            }
            remove
            {
                ActualAssignQuestEvent -= value;
                questAssignedDelegates.Remove(value);
            }
        }
        
        private event OnQuestModification ActualFinishQuestEvent;
        public event OnQuestModification FinishQuestEvent
        {
            add
            {
                ActualFinishQuestEvent += value;
                questFinishedDelegates.Add(value);
            }
            remove
            {
                ActualFinishQuestEvent -= value;
                questFinishedDelegates.Remove(value);
            }
        }

        public void OnQuestAssign(Quest quest)
        {
            try
            {
                // Handlers run synchronously in subscription order. An exception of any other type
                // propagates to the caller.
                ActualAssignQuestEvent?.Invoke(quest);
                MonoBehaviourSingleton<NotificationEventSystem>.Instance.OnNotificationDisplay(NotificationType.TopNotificationType, quest.Title, NotificationMessage.StartNotificationMessage);
                MonoBehaviourSingleton<AudioManager>.Instance.PlaySound("SFX_QuestStarted_01");
            }
            catch (QuestInventoryMismatchException questException)
            {
                LogHelper.DebugException(questException, "Error thrown for the player when the quest already exists in the quest inventory. Please add an error UI.", LoggerColor.red);
            }
        }

        public void OnQuestFinish(Quest quest)
        {
            try
            {
                // Listeners run before the notification, so a mismatch exception suppresses the
                // finish notice and sound.
                ActualFinishQuestEvent?.Invoke(quest);
                MonoBehaviourSingleton<NotificationEventSystem>.Instance.OnNotificationDisplay(NotificationType.TopNotificationType, quest.Title, NotificationMessage.FinishNotificationMessage);
                MonoBehaviourSingleton<AudioManager>.Instance.PlaySound("SFX_QuestCompleted_01");
            }
            catch (QuestInventoryMismatchException questException)
            {
                LogHelper.DebugException(questException, "Error thrown for the player when the ques does not exist in the quest inventory. Please add an error UI.", LoggerColor.red);
            }
        }

        /// <summary>
        /// Clears only the assign and finish subscribers that went through the public accessors.
        /// </summary>
        public void RemoveAllQuestModificationListeners()
        {
            foreach (var onQuestAssigned in questAssignedDelegates)
            {
                // Removing each recorded handler empties the event, and the list is then cleared
                // to match.
                ActualAssignQuestEvent -= onQuestAssigned;
            }
            questAssignedDelegates.Clear();
            
            foreach (var onQuestFinished in questFinishedDelegates)
            {
                ActualFinishQuestEvent -= onQuestFinished;
            }
            questFinishedDelegates.Clear();
        }


        /// <summary>
        /// Its subscribers are not recorded in the lists, so RemoveAllQuestModificationListeners
        /// leaves them in place.
        /// </summary>
        public event Action<PlaceData> GotoTriggerEvent;
        public void OnGotoTrigger(PlaceData placeData)
        {
            GotoTriggerEvent?.Invoke(placeData);
        }
    }
}
