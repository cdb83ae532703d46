/*
 * Binds the settings menu to one input action and maps the music and SFX sliders to mixer volumes.
 * It also exits to the main menu after a delay. Exiting clears the player's input delegates, loads
 * the main menu scene, unloads the persistent scene and loads it again additively, awaiting each
 * step before the next.
 */
using Rewired;
using System;
using App;
using Gameplay.Character.Player.Input;
using Services;
using SoundSystem;
using UI.Common;
using UnityEngine;
using UnityEngine.Audio;
using Utility;
using Utils.ScenesHelper;

namespace UI.Settings
{
    /// <summary>
    /// Handles the Settings UI behaviour.
    /// </summary>
    public class SettingsController : UIControllerBase
    {
        [Header("Music Settings")]
        [SerializeField]
        private AudioMixerGroup musicMixer = null;

        [SerializeField]
        private AudioMixerGroup ambienceMixer = null;

        [SerializeField]
        private AudioMixerGroup sfxMixer = null;

        [SerializeField]
        private float sceneTransitionDelayValue = 1f;

        private enum Action
        {
            DisplaySettings = 0,
        }
		
        public override InputActionSet CreateUIOpenAction()
        {
            // Open and close both use the button's just-pressed event, so the same press routes to
            // DisplayUI either way.
            return new InputActionSet(DisplayUI, InputActionEventType.ButtonJustPressed, $"{Action.DisplaySettings}");
        }
        
        public override InputActionSet CreateUICloseAction()
        {
            return new InputActionSet(DisplayUI, InputActionEventType.ButtonJustPressed, $"{Action.DisplaySettings}");
        }

        public void OnMusicSliderValueChanged(float value)
        {
            // Slider values go through log10, so 1 gives 0 and 0.1 gives -1, each then scaled by
            // VOLUME_MULTIPLIER.
            musicMixer.audioMixer.SetFloat(AudioManager.MUSIC_MIXER_PARAM, Mathf.Log10(value) * AudioManager.VOLUME_MULTIPLIER);
        }

        public void OnSFXSliderValueChanged(float value)
        {
            ambienceMixer.audioMixer.SetFloat(AudioManager.AMBIENT_MIXER_PARAM, Mathf.Log10(value) * AudioManager.VOLUME_MULTIPLIER);
            // For the same slider value, the SFX group is set 10 lower than ambience.
            sfxMixer.audioMixer.SetFloat(AudioManager.SFX_MIXER_PARAM, (Mathf.Log10(value) * AudioManager.VOLUME_MULTIPLIER) - 10);
        }

        public void OnGameExit()
        {
            AudioManager.Instance.StopSound(CloseUISound.Id);
            // The close sound stops first, and ExitGame runs once sceneTransitionDelayValue
            // seconds pass.
            StartCoroutine(SceneTransitionHelper.StartSceneTransition(ExitGame, sceneTransitionDelayValue));
        }

        private async void ExitGame()
        {
            // The left level's input delegates go with it.
            MonoBehaviourSingleton<GameStateManager>.Instance.PlayerInputManager.ClearAllEvents();
            await ScriptableObjectSingleton<SceneLoadingService>.Instance.LoadMainMenuScene();
            await ScriptableObjectSingleton<SceneLoadingService>.Instance.UnloadPersistentScene();
            await ScriptableObjectSingleton<SceneLoadingService>.Instance.LoadPersistentSceneAdditive();
        }
    }
}
