/*
 * Fills the quest detail panel with the selected quest's title and description and appends each
 * objective as a numbered line. A null or destroyed quest fails the implicit bool check, and then
 * both texts are cleared.
 */
using Gameplay.QuestSystem;
using JetBrains.Annotations;
using UI.Common;

namespace UI.Quest
{
    /// <summary>
    /// Controls the quest detail menu on the second tab of the pause menu.
    /// </summary>
    public class QuestDetailController : DetailControllerBase<Gameplay.QuestSystem.Quest>
    {
        public override void SetSelectedElement([CanBeNull] Gameplay.QuestSystem.Quest quest)
        {
            if (quest)
            {
                elementNameText.text = quest.Title;
                elementDescriptionText.text = quest.Description;
                
                for (int i = 0; i < quest.QuestObjectives.Count; i++)
                {
                    QuestObjective questObjective = quest.QuestObjectives[i];
                    // The index starts at 0, so the first objective shows as "1. ..." on a new
                    // line below the description.
                    elementDescriptionText.text += $"\n{i + 1}. {questObjective.Description}";
                }
                return;
            }
            
            ResetSelectedElement();
        }
        
        private void ResetSelectedElement()
        {
            elementDescriptionText.text = string.Empty;
            elementNameText.text = string.Empty;
        }
    }
}
