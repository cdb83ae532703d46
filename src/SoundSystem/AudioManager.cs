using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Utility;
using Random = UnityEngine.Random;

namespace SoundSystem
{
    /// <summary>
    /// Singleton owning one AudioSource per listed sound. Each source sits under a child object for
    /// its type and outputs to the matching mixer group.
    /// </summary>
    public class AudioManager : MonoBehaviourSingleton<AudioManager>
    {
        /// <summary>
        /// These must match the parameter names exposed in the mixer asset, or Get/SetFloat find
        /// nothing.
        /// </summary>
        public const string MASTER_MIXER_PARAM = "MasterVolume";

        public const string MUSIC_MIXER_PARAM = "MusicVolume";
        public const string AMBIENT_MIXER_PARAM = "AmbienceVolume";
        public const string SFX_MIXER_PARAM = "SFXVolume";
        /// <summary>
        /// Mixer values are decibels, 20 × log10 of linear gain: 0.1 linear is -20 dB, 1 is 0 dB.
        /// </summary>
        public const float VOLUME_MULTIPLIER = 20f;
        /// <summary>
        /// One slot each for music, ambience, SFX and speech. The None type has no group.
        /// </summary>
        private const int MIXER_GROUP_COUNT = 4;

        [Header("Transition Settings")]
        //Smooth Volume Transition Settings
        [SerializeField]
        private float fadeTransitionDuration = 0.3f;

        [Header("References")]

        [SerializeField]
        private AudioMixerGroup masterMixerGroup;
        [SerializeField]
        private AudioMixerGroup musicMixerGroup;
        [SerializeField]
        private AudioMixerGroup ambientMixerGroup;
        [SerializeField]
        private AudioMixerGroup sfxMixerGroup;
        [SerializeField]
        private AudioMixerGroup speechMixerGroup;

        //The list of sounds that are not object based. They do not require repeated instantiation and destruction.
        [SerializeField] private List<Sound> sounds;

        [SerializeField]
        private bool showDebugLogs;

        /// <summary>
        /// Linear target used by FadeOutMusic, clamped to 0.0001..1 before use.
        /// </summary>
        [SerializeField]
        private float reducedTargetVolume;

        private float initialStartVolume;
        private GameObject cachedGameObj;

        //List of sound that is Object Based, that might require multiple instantiation and destruction in a given period.
        private List<Sound> objectBasedSounds = new List<Sound>();

        private readonly AudioMixerGroup[] audioMixerGroups = new AudioMixerGroup[MIXER_GROUP_COUNT];
        private readonly GameObject[] audioMixerGroupObjects = new GameObject[MIXER_GROUP_COUNT];

        /// <summary>
        /// The per-type parent objects must exist before sounds are parented under them, so they
        /// are built first.
        /// </summary>
        private void Start()
        {
            cachedGameObj = gameObject;
            PrepareAudioManager();

            // The fade clamps this to 1, so fading in always returns to full volume (0 dB).
            initialStartVolume = 5f;

            foreach (Sound sound in sounds)
            {
                //adds audio sources from the sounds.
                sound.PrepareAudioSource(new
                        GameObject(string.Format("{0}_{1}", sound.AudioType, sound.Id)));
                AssignAudioMixerGroup(sound);
                AssignAudioMixerParent(sound);

                //If anyone of the audio plays on Awake, this singleton instance should always remain running
                if (sound.PlayOnAwake)
                {
                    sound.AudioSource.Play();
                    DontDestroyOnLoad(sound);
                }
            }
        }

        //Play the sound based on the referenced list(list that contains all the sound.)
        public void PlaySound(string id, GameObject newParent = null)
        {
            // Ids are the first clip's name. An unknown id is logged and ignored.
            Sound s = sounds.Find((Sound sound) => sound.Id == id);
            if (s == null)
            {
                Debug.Log("Could not find and play sound " + id);
                return;
            }

            //Rare usage. Change the AudioSource (in the sound clip) parent to a new parent
            if (newParent)
            {
                s.AudioSource.transform.SetParent(newParent.transform);
                // The source stays under the new parent at its origin until something parents it
                // elsewhere.
                s.AudioSource.gameObject.transform.localPosition = Vector3.zero;
            }


            // Make sure the sound's Pitch appropriately (only if they are allowed to modify pitch i.e its pitch data)
            if (s.RandomizePitch) s.AudioSource.pitch = Random.Range(s.MinPitch, s.MaxPitch);

            if (showDebugLogs)
                Debug.Log("Playing " + id);
            // Each sound has one source and Play restarts it, so a new call cuts off the previous
            // playback.
            s.AudioSource.Play();
        }

        //Play ObjectBased sounds (those sounds not in the references list and likely to be instantiated in scene)
        public void PlaySoundObjectBased(string id)
        {
            // Only sounds registered through AddObjectBasedSound are searched here.
            Sound s = objectBasedSounds.Find((Sound sound) => sound.Id == id);
            if (s == null)
            {
                Debug.Log("Could not find and play sound " + id);
                return;
            }

            // Make sure the sound's Pitch appropriately (only if they are allowed to modify pitch i.e its pitch data)
            if (s.RandomizePitch) s.AudioSource.pitch = Random.Range(s.MinPitch, s.MaxPitch);

            if (showDebugLogs)
                Debug.Log("Playing " + id);
            s.AudioSource.Play();
        }

        //Play AudioClip by Sound (reference, this is the audio sound asset).
        public void PlayAudioClipBySound(Sound sound, string audioId)
        {
            // The passed sound must be in the sounds list. The clip is then matched by exact name.
            Sound refSound = sounds.Find((Sound s) => s.Id == sound.Id);

            // The clip is swapped on the sound's one source, replacing whatever it played last.
            refSound.AudioSource.clip = refSound.AudioClips.Find((AudioClip a) => a.name == audioId);

            refSound.AudioSource.pitch = refSound.Pitch;
            //randomize pitch before playing
            if (refSound.RandomizePitch) refSound.AudioSource.pitch = Random.Range(refSound.MinPitch, refSound.MaxPitch);
            refSound.AudioSource.Play();
        }

        //Play the sound based on the referenced list (list that contains all the sound.)
        //Each AudioClip(in the scriptable object) must follow the naming convention:  "Footstep1","Footstep2","Footstep3" and so on
        public void PlayRandomSound(string id, GameObject newParent = null)
        {
            Sound s = sounds.Find((Sound sound) => sound.Id == id);
            if (s == null)
            {
                Debug.Log("Could not find and play sound " + id);
                return;
            }

            //picks a random versions of the sound from the AudioClips list
            string randomId = s.Id.Substring(0, s.Id.Length - 1) + Random.Range(1, s.AudioClips.Count + 1);
            AudioClip randomAudioClip = s.AudioClips.Find((AudioClip audioClip) => audioClip.name == randomId);

            //Rare usage. Change the AudioSource (in the sound clip) parent to a new parent
            if (newParent)
            {
                // Unlike PlaySound, the local position is not reset; the source keeps its world
                // position.
                s.AudioSource.transform.SetParent(newParent.transform);
            }

            // Make sure the sound's Pitch appropriately (only if they are allowed to modify pitch i.e its pitch data)
            if (s.RandomizePitch) s.AudioSource.pitch = Random.Range(s.MinPitch, s.MaxPitch);

            s.AudioSource.clip = randomAudioClip;
            s.AudioSource.Play();
        }

        public void StopSound(string id)
        {
            Sound s = sounds.Find((Sound sound) => sound.Id == id);
            if (s == null)
            {
                Debug.Log("Could not find and stop sound " + id);
                return;
            }

            if (showDebugLogs)
                Debug.Log("Stop Sound " + s.Id);
            s.AudioSource.Stop();
        }

        public void StopAllSounds()
        {
            foreach (Sound s in sounds)
            {
                s.AudioSource.Stop();
            }
        }

        //Call when instantiating an ObjectBased sound
        public void AddObjectBasedSound(Sound sound)
        {
            // A duplicate is only logged and is not added again.
            if (objectBasedSounds.Contains(sound))
            {
                Debug.Log("Sound " + sound.Id + " already exsits.");
            }
            else
            {
                objectBasedSounds.Add(sound);
            }
            // Object-based sounds get a mixer group but stay on their own objects.
            AssignAudioMixerGroup(sound);
        }

        //Call to fade the audio
        public void FadeInMusic()
        {
            StartCoroutine(StartFade(fadeTransitionDuration, initialStartVolume));
        }
        //Call to fade the audio
        public void FadeOutMusic()
        {
            StartCoroutine(StartFade(fadeTransitionDuration, reducedTargetVolume));
        }

        //Coroutine to fade audio
        private IEnumerator StartFade(float duration, float targetVolume)
        {
            //Init
            float currentTime = 0;

            // Get the current volume
            masterMixerGroup.audioMixer.GetFloat(MASTER_MIXER_PARAM, out float currentVol);
            // Converts the mixer's decibels back to linear gain, e.g. -20 dB becomes 0.1.
            currentVol = Mathf.Pow(10, currentVol / VOLUME_MULTIPLIER);

            // Limit the volume between 0.0001 and 1
            float targetValue = Mathf.Clamp(targetVolume, 0.0001f, 1);

            // At 60 fps a 0.3 s fade takes about 18 steps. Lerp clamps t, so an overshoot on the
            // last frame lands exactly on the target.
            while (currentTime < duration)
            {
                currentTime += Time.deltaTime;

                float newVol = Mathf.Lerp(currentVol, targetValue, currentTime / duration);

                // The 0.0001 floor maps to -80 dB and keeps Log10 away from zero.
                masterMixerGroup.audioMixer.SetFloat(MASTER_MIXER_PARAM, Mathf.Log10(newVol) * VOLUME_MULTIPLIER);
                yield return null;
            }

            yield break;
        }

        //Create 4 gameobject
        private void PrepareAudioManager()
        {
            // The master group is not included; it is only driven by the fade.
            audioMixerGroups[0] = musicMixerGroup;
            audioMixerGroups[1] = ambientMixerGroup;
            audioMixerGroups[2] = sfxMixerGroup;
            audioMixerGroups[3] = speechMixerGroup;

            for (int i = 0; i < audioMixerGroups.Length; i++)
            {
                // Each child is named after its mixer group, which FindAudioMixer relies on.
                GameObject mixerParent = new GameObject(audioMixerGroups[i].name);
                //Parent indiv. sound as children
                mixerParent.transform.SetParent(cachedGameObj.transform);
                //Add to list
                audioMixerGroupObjects[i] = mixerParent;
            }
        }


        /// <summary>
        /// A None type leaves the source on its default output and only logs.
        /// </summary>
        private void AssignAudioMixerGroup(Sound sound)
        {
            switch (sound.AudioType)
            {
                case AudioType.Music:
                    sound.AudioSource.outputAudioMixerGroup = musicMixerGroup;
                    break;
                case AudioType.Ambience:
                    sound.AudioSource.outputAudioMixerGroup = ambientMixerGroup;
                    break;
                case AudioType.SFX:
                    sound.AudioSource.outputAudioMixerGroup = sfxMixerGroup;
                    break;
                case AudioType.Speech:
                    sound.AudioSource.outputAudioMixerGroup = speechMixerGroup;
                    break;
                default:
                    Debug.Log("Sound " + sound.Id + " has no AudioType assigned.");
                    break;
            }
        }

        private void AssignAudioMixerParent(Sound sound)
        {
            switch (sound.AudioType)
            {
                case AudioType.Music:
                    sound.AudioSource.transform.SetParent(FindAudioMixer(AudioType.Music));
                    break;
                case AudioType.Ambience:
                    sound.AudioSource.transform.SetParent(FindAudioMixer(AudioType.Ambience));
                    break;
                case AudioType.SFX:
                    sound.AudioSource.transform.SetParent(FindAudioMixer(AudioType.SFX));
                    break;
                case AudioType.Speech:
                    sound.AudioSource.transform.SetParent(FindAudioMixer(AudioType.Speech));
                    break;
                default:
                    Debug.Log("Sound " + sound.Id + " has no AudioType assigned.");
                    break;
            }
        }

        private Transform FindAudioMixer(AudioType audioType)
        {
            // Each mixer group must be named exactly after its AudioType ("Music", "Ambience",
            // "SFX", "Speech"); otherwise Find returns null and .transform throws.
            return Array.Find(audioMixerGroupObjects, audioMixer => audioMixer.name == $"{audioType}")
                    .transform;
        }
    }
}
