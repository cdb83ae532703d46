using System.Collections.Generic;
using Gameplay.QuestSystem;
using SoundSystem;
using UnityEngine;

namespace Gameplay.Character.NPC
{
    /// <summary>
    /// Asset holding an NPC's name, portraits, voice pitch, quests and dialogue.
    /// </summary>
    public class NPCSettings : ScriptableObject
    {
        /// <summary>
        /// Compared with == to tell whether an event concerns this NPC.
        /// </summary>
        [Utils.ScriptableObjectId]
        public string Id;
        public string Name;
        /// <summary>
        /// The dialogue shows the first portrait, so at least one is required.
        /// </summary>
        public List<Sprite> PotraitImages = new List<Sprite>();
        public PitchData PitchData;
        public List<Quest> Quests = new List<Quest>();
        public YarnData YarnData;
    }
}
