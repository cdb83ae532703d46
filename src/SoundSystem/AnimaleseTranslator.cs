/*
 * Plays a letter-specific clip for one character of dialogue, using the speaking NPC's pitch
 * settings. Translate copies the NPC's pitch into the shared Sound asset and plays each clip whose
 * name matches the letter through the AudioManager. It then restores the asset's original pitch
 * values. The AudioManager is fetched in Start, so Translate must not run before then.
 */
using UnityEngine;
using Gameplay.Character.NPC;
using SoundSystem;
using Utility;

namespace SoundSystem
{
    /// <summary>
    /// Class to translate sfx clips to animalese.
    /// </summary>
    public class AnimaleseTranslator : MonoBehaviour
    {

        /// <summary>
        /// This asset must also be one of AudioManager's sounds, because PlayAudioClipBySound looks
        /// it up there by Id.
        /// </summary>
        [SerializeField]
        private Sound animaleseResource;

        private const string SFX_PREFIX = "SFX_";

        private AudioManager audioManager;

        private void Start()
        {
            audioManager = MonoBehaviourSingleton<AudioManager>.Instance;
        }

        public void Translate(char letter, NPCSettings npcSettings = null)
        {
            // Without NPC settings nothing plays, and the asset's pitch values stay untouched.
            if (npcSettings == null)
            {
                return;
            }

            //insert pitch modifications
            animaleseResource.Pitch = npcSettings.PitchData.Pitch;

            if (npcSettings.PitchData.RandomizePitch)
            {
                animaleseResource.MinPitch = npcSettings.PitchData.MinPitch;
                animaleseResource.MaxPitch = npcSettings.PitchData.MaxPitch;
            }


            foreach (var audioClip in animaleseResource.AudioClips)
            {
                if (IsALetterClip(letter, audioClip))
                {
                    // The manager applies its own entry's Pitch, or a random value between
                    // MinPitch and MaxPitch when that entry's RandomizePitch is set.
                    audioManager.PlayAudioClipBySound(animaleseResource, audioClip.name);
                }
            }

            // Restores the values captured in Sound.OnEnable, so the next NPC starts from the
            // asset's defaults.
            animaleseResource.ResetPitch();

        }

        private bool IsALetterClip(char letter, AudioClip letterClip)
        {
            // Matching ignores case and strips the prefix, so the letter 'a' matches a clip named
            // SFX_A.
            return letter.ToString().ToUpper() == letterClip.name.ToUpper().Replace(SFX_PREFIX, "");
        }
    }
}
