using UnityEngine;
using Utility;

namespace SoundSystem {
    /// <summary>
    ///     Handles the lifecycle of an object-based sound. This script should be on the same game object as an AudioSource.
    ///     This script will be on the instantiated sound object. So this code will run multiple times throughout the game
    /// </summary>
    public class AudioObjectBehaviour : MonoBehaviour
    {
        [SerializeField] private Sound sound;

        private AudioManager audioManager;
        private GameObject cachedGameObject;

        /// <summary>
        /// Cached in Awake so the object is set before Start uses it.
        /// </summary>
        private void Awake() {
            cachedGameObject = gameObject;
        }

        /// <summary>
        /// Each spawned instance registers its sound and plays it at once from this object's own
        /// source.
        /// </summary>
        private void Start() {
            sound.PrepareAudioSource(cachedGameObject);

            audioManager = MonoBehaviourSingleton<AudioManager>.Instance;
            audioManager.AddObjectBasedSound(sound);

            audioManager.PlaySoundObjectBased(sound.Id);
        }
    }
}
