/*
 * A ScriptableObject describing one sound: its clips, volume, looping, mixer category and pitch
 * settings, plus the AudioSource it plays through at runtime. OnEnable takes the Id from the first
 * clip's name and snapshots the pitch values. PrepareAudioSource configures a source on a given
 * object, and ResetPitch restores the snapshot after callers such as AnimaleseTranslator overwrite
 * the pitch fields. The AudioClips list must hold at least one clip for both OnEnable and
 * PrepareAudioSource.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SoundSystem
{
    /// <summary>
    ///     This is a reference scriptable object containing properties of the sound.
    /// </summary>
    [CreateAssetMenu(fileName = "newSound", menuName = "Calvomex/SoundSystem/Sound")]
    public class Sound : ScriptableObject
    {
        public AudioType AudioType;
        [Range(0f, 1f)] public float Volume = 1f;
        public List<AudioClip> AudioClips;

        [HideInInspector]
        public float MinPitch = 0.85f;
        [HideInInspector]
        public float MaxPitch = 1.5f;

        public bool Loops;
        public bool PlayOnAwake;
        public bool IsObjectBased;

        [HideInInspector]//used if want to set a random pitch range for an audio clip
        public bool RandomizePitch;
        [HideInInspector, Range(0.3f ,1.5f)]//used to set the specific pitch of an audio clip
        public float Pitch = 1.5f;

        /// <summary>
        /// Set from the first clip's name, so two assets whose first clips share a name get the
        /// same Id, and AudioManager's lookups find only the first of them.
        /// </summary>
        public string Id { get; private set; }
        public AudioSource AudioSource { get; set; }

        /// <summary>
        /// Values captured in OnEnable, which ResetPitch restores.
        /// </summary>
        private float initialMinPitch;
        private float initialMaxPitch;
        private float initialPitch;

        private void OnEnable() {
            Id = AudioClips[0].name;
            
            initialMinPitch = MinPitch;
            initialMaxPitch = MaxPitch;
            initialPitch = Pitch;
        }

        public void PrepareAudioSource(GameObject parent) {
            AudioSource = parent.GetComponent<AudioSource>();
            // Reuses an AudioSource already on the object and adds a new one only when none
            // exists.
            AudioSource = AudioSource ? AudioSource : parent.AddComponent<AudioSource>();

            AudioSource.clip    = AudioClips[0];
            AudioSource.loop    = Loops;
            AudioSource.volume  = Volume;
            AudioSource.pitch   = Pitch;

            // Object-based sounds become fully 3D and fade logarithmically between 0.45 and 8
            // units. Other sounds leave these source settings as they are.
            if (IsObjectBased) {
                AudioSource.spatialBlend    = 1;
                AudioSource.rolloffMode     = AudioRolloffMode.Logarithmic;
                AudioSource.minDistance     = 0.45f;
                AudioSource.maxDistance     = 8f;
            }
        }

        public void ResetPitch()
        {
            MinPitch = initialMinPitch;
            MaxPitch = initialMaxPitch;
            Pitch = initialPitch;
        }
    }
}
