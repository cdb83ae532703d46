using System;
using Yarn.Unity;

namespace Gameplay.Character.NPC
{
    /// <summary>
    /// The Yarn project of an NPC and the node its next dialogue starts at.
    /// </summary>
    [Serializable]
    public class YarnData
    {
        public YarnProject YarnProject;
        /// <summary>
        /// QuestController moves it to the quest's progress and complete nodes, and puts it back
        /// when the NPC is destroyed.
        /// </summary>
        public string StartNode = "Start";
    }
}
