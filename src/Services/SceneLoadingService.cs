/*
 * Singleton asset that runs the scene flow by path through Unity's SceneManager: a persistent
 * scene, a main menu and a gameplay scene. At startup it loads the persistent scene in Single
 * mode, then adds the main menu. Moving between menu and gameplay unloads the other scene first
 * and loads the target additively, so the persistent scene stays loaded. Each successful load
 * makes the new scene the active one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.AddressableAssets;

namespace Services
{
    [CreateAssetMenu(fileName = "newSceneLoadingService", menuName = "Hitodama/Services/Scene Loading Service")]
    public class SceneLoadingService : ScriptableObjectSingleton<SceneLoadingService>
    {
        [SerializeField]
        private string persistentScenePath;
        public string PersistentScenePath => persistentScenePath;
        
        [SerializeField]
        private string mainMenuScenePath;
        public string MainMenuScenePath => mainMenuScenePath;
        
        [SerializeField]
        private string gameplayScenePath;
        public string GameplayScenePath => gameplayScenePath;

        [SerializeField]
        private List<string> scenePaths = new List<string>();
        public List<string> ScenePaths => scenePaths;
        /// <summary>
        /// Static, and set to empty at startup by ResetCurrentScene. LoadMainMenuScene unloads the
        /// scene it names only when it is non-empty and loaded.
        /// </summary>
        public static string CurrentScene { get; private set; }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static async void RuntimeInit()
        {
            // The awaits keep the order: the main menu is added only after the persistent scene
            // has finished loading and become active.
            await Instance.LoadPersistentScene();
            await Instance.LoadMainMenuScene();
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void ResetCurrentScene()
        {
            CurrentScene = string.Empty;
        }

        #region Persistent-Calls

        private async Task LoadPersistentScene()
        {
            // Single mode closes every open scene, including the one the game started in.
            await LoadScene(persistentScenePath, LoadSceneMode.Single);
        }

        public async Task LoadPersistentSceneAdditive()
        {
            await LoadScene(persistentScenePath, LoadSceneMode.Additive);
        }

        public async Task UnloadPersistentScene()
        {
            await UnloadScene(persistentScenePath);
        }

        #endregion End-of-Persistent-Calls

        #region MainMenu-Calls

        public async Task LoadMainMenuScene()
        {
            // Teardown happens only when the gameplay scene is open. The scene named by
            // CurrentScene is unloaded first, then the gameplay scene, then the menu is added. At
            // first startup this block is skipped.
            if (IsSceneLoaded(gameplayScenePath))
            {
                if (!string.IsNullOrEmpty(CurrentScene) && IsSceneLoaded(CurrentScene))
                {
                    await UnloadScene(CurrentScene);
                }

                await UnloadScene(gameplayScenePath);
            }

            await LoadScene(mainMenuScenePath, LoadSceneMode.Additive);
        }
        
        #endregion End-of-MainMenu-Calls
        #region Gameplay-Calls

        public async Task LoadGameplayScene()
        {
            if (IsSceneLoaded(mainMenuScenePath))
            {
                await UnloadScene(mainMenuScenePath);
            }
            await LoadScene(gameplayScenePath, LoadSceneMode.Additive);
        }

        #endregion End-of-Gameplay-Calls
        private static async Task LoadScene(string scenePath, LoadSceneMode loadSceneMode)
        {
            if (string.IsNullOrEmpty(scenePath))
            {
                Debug.LogError("[SceneLoadingManager] Trying to load a scene with a scene path which is null or empty!");
                return;
            }

            // A second load of an open scene is refused with an error rather than opening a
            // duplicate.
            if (IsSceneLoaded(scenePath))
            {
                Debug.LogError($"[SceneLoadingManager] Trying to load a scene ({scenePath}) which is already loaded!");
                return;
            }
            
            var asyncOperation = SceneManager.LoadSceneAsync(scenePath, loadSceneMode);
            // While activation is held back, Unity stops progress at 0.9. So the first loop waits
            // for loading to finish, and the second waits for activation once it is allowed.
            asyncOperation.allowSceneActivation = false;
            while (asyncOperation.progress < 0.9f)
            {
                await Task.Yield();
            }
            
            asyncOperation.allowSceneActivation = true;
            
            while (!asyncOperation.isDone)
            {
                await Task.Yield();
            }
            
            // SetActiveScene needs a loaded scene, so it runs only after isDone. New objects are
            // then created in this scene.
            SceneManager.SetActiveScene(SceneManager.GetSceneByPath(scenePath));
        }

        private static async Task UnloadScene(string scenePath)
        {
            if (string.IsNullOrEmpty(scenePath))
            {
                Debug.LogError("[SceneLoadingManager] Trying to load a scene with a scene path which is null or empty!");
                return;
            }

            if (!IsSceneLoaded(scenePath))
            {
                Debug.LogError($"[SceneLoadingManager] Trying to unload a scene ({scenePath}) which is not loaded!");
                return;
            }
            
            var asyncOperation = SceneManager.UnloadSceneAsync(scenePath);
            
            while (!asyncOperation.isDone)
            {
                await Task.Yield();
            }
        }
        
        /// <summary>
        /// Uses exact, case-sensitive string equality against each loaded scene's path, so the
        /// serialized paths must match the paths Unity reports.
        /// </summary>
        private static bool IsSceneLoaded(string scenePath)
        {
            for (var i = 0; i < SceneManager.sceneCount; i++) {
                if (SceneManager.GetSceneAt(i).path.Equals(scenePath)) {
                    return true;
                }
            }

            return false;
        }
    }
}
