using Gameplay.QuestSystem;
using UI.Common;
using UnityEngine;
using TMPro;

namespace UI.Quest
{
	/// <summary>
	/// Handles behaviour for a slot related to quests.
	/// </summary>
	public class QuestSlot : SlotBase
	{
		[SerializeField]
		private TextMeshProUGUI questTitle = null;

		private Gameplay.QuestSystem.Quest quest;
		
		/// <summary>
		/// Quest must not be null, because its title is read right away.
		/// </summary>
		public void SetQuest(Gameplay.QuestSystem.Quest quest)
		{
			this.quest = quest;
			questTitle.text = quest.Title;
		}
	}
}
