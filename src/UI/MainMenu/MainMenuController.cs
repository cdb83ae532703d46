/*
 * Runs the main menu. On start it enables the default UI rule set, and its start and quit handlers
 * fade the music out and run a timed scene transition, which then loads the gameplay scene or
 * quits the application.
 */
using Gameplay.Character.Player.Input;
using SoundSystem;
using UI.Common.MenuUI;
using UnityEngine;
using Utility;
using Utils.ScenesHelper;

namespace UI.MainMenu
{
    public class MainMenuController : MenuControllerBase
    {
        [SerializeField] private float sceneTransitionDelayValue = 1f;
        
        private RuleSetManager ruleSetManager;

        protected override void Initialize()
        {
            base.Initialize();

            ruleSetManager = MonoBehaviourSingleton<RuleSetManager>.Instance;
            ruleSetManager.EnableRuleSet(RuleSet.DefaultUI);
        }

        public void OnGameplayLoad()
        {
            // The gameplay rule set is enabled at once, before the transition delay runs.
            ruleSetManager.EnableRuleSet(RuleSet.Gameplay);
            MonoBehaviourSingleton<AudioManager>.Instance.FadeOutMusic();
            // LoadGameplayScene runs as the transition callback after sceneTransitionDelayValue,
            // one second by default; only this path asks the transition to adjust music volume.
            StartCoroutine(SceneTransitionHelper.StartSceneTransition(LoadGameplayScene, sceneTransitionDelayValue, adjustMusicVolume: true));
        }

        public void OnGameQuit()
        {
            MonoBehaviourSingleton<AudioManager>.Instance.FadeOutMusic();
            StartCoroutine(SceneTransitionHelper.StartSceneTransition(QuitScene, sceneTransitionDelayValue));
        }

        private static void QuitScene()
        {
            Application.Quit();
        }

        /// <summary>
        /// Being async void, it returns to the transition at its first await, and the load finishes
        /// later.
        /// </summary>
        private async void LoadGameplayScene()
        {
            await sceneLoadingService.LoadGameplayScene();
        }
    }
}
