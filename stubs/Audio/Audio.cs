// Stand-in for Unity's audio and Unity.VisualScripting's colour-to-hex ToHexString: AudioSource prints what plays, on
// which mixer group, at which volume and pitch; AudioClip is a named blank placeholder; AudioMixer keeps its exposed
// parameters. Nothing is heard.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend;
        public AudioRolloffMode rolloffMode;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] private float startedAt = -1f;

        /// <summary>A looping clip plays until stopped; any other for its length.</summary>
        public bool isPlaying => startedAt >= 0 && (loop || clip == null || Time.time - startedAt < clip.length);

        public void Play()
        {
            startedAt = Time.time;
            string group = outputAudioMixerGroup != null ? outputAudioMixerGroup.name : "no mixer group";
            Engine.Output.WriteLine($"[Audio] {(clip != null ? clip.name : "nothing")} plays on {group} at volume {volume:0.##}, pitch {pitch:0.##}");
        }

        public void Stop() => startedAt = -1f;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Only exposed parameters can be read and set, as in Unity; values are decibels.</summary>
    public class AudioMixer : Object
    {
        [SerializeField] private List<string> exposedNames = new List<string>();
        [SerializeField] private List<float> exposedValues = new List<float>();

        public void Expose(string parameter, float value)
        {
            exposedNames.Add(parameter);
            exposedValues.Add(value);
        }

        public IEnumerable<string> ExposedParameters => exposedNames;

        public bool GetFloat(string parameter, out float value)
        {
            int index = exposedNames.IndexOf(parameter);
            value = index >= 0 ? exposedValues[index] : 0f;
            return index >= 0;
        }

        public bool SetFloat(string parameter, float value)
        {
            int index = exposedNames.IndexOf(parameter);
            if (index >= 0)
            {
                exposedValues[index] = value;
            }
            return index >= 0;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}

namespace Unity.VisualScripting
{
    public static class ColorExtensions
    {
        /// <summary>RRGGBBAA, as a rich-text colour tag reads it.</summary>
        public static string ToHexString(this UnityEngine.Color color) =>
            $"{Byte(color.r):X2}{Byte(color.g):X2}{Byte(color.b):X2}{Byte(color.a):X2}";

        private static int Byte(float channel) => (int)UnityEngine.Mathf.Clamp(UnityEngine.Mathf.RoundToInt(channel * 255), 0, 255);
    }
}
