using System;
using UnityEngine;

namespace SoundSystem {
    /**
     * This enables the modification of sound pitch. This allows pitch modifiers to be dynamic as well.
     */
    [CreateAssetMenu(fileName = "newPitchData", menuName = "Calvomex/SoundSystem/PitchData")]
    public class PitchData : ScriptableObject
    {
        [HideInInspector]//used if want to set a random pitch range for an audio clip
        public bool RandomizePitch;
        /// <summary>
        /// AnimaleseTranslator reads this range only when RandomizePitch is set. Pitch is always
        /// applied.
        /// </summary>
        [HideInInspector]
        public float MinPitch = 0.85f;
        [HideInInspector]
        public float MaxPitch = 1.5f;
        /// <summary>
        /// 1 is normal pitch. Values up to 1.5 raise it and down to 0.3 lower it.
        /// </summary>
        [HideInInspector, Range(0.3f ,1.5f)]//used to set the specific pitch of an audio clip
        public float Pitch = 1.5f;

    }
}
