// Stand-in for UnityEngine.SceneManagement and UnityEngine.AddressableAssets: each scene path is filled by a
// builder the host registers, and assets are the ones the host registers under their keys.
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) => this.data = data;

        public string path => data?.path ?? "";
        public string name => data?.name ?? "";
        public bool isLoaded => data != null && data.loaded;
    }

    public static class SceneManager
    {
        public static int sceneCount => Engine.LoadedScenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(Engine.LoadedScenes[index]);
        public static Scene GetSceneByPath(string scenePath) => new Scene(Engine.LoadedScenes.FirstOrDefault(s => s.path == scenePath));
        public static Scene GetActiveScene() => new Scene(Engine.ActiveSceneData);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                Debug.LogError($"SceneManager.SetActiveScene failed; scene '{scene.name}' is not loaded");
                return false;
            }
            Engine.ActiveSceneData = scene.data;
            return true;
        }

        public static AsyncOperation LoadSceneAsync(string scenePath, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Engine.HasScene(scenePath))
            {
                Debug.LogError($"Scene '{scenePath}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            AsyncOperation operation = new AsyncOperation(() => Engine.LoadSceneNow(scenePath, mode), false);
            Engine.AddOperation(operation);
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string scenePath)
        {
            SceneData scene = Engine.LoadedScenes.FirstOrDefault(s => s.path == scenePath);
            if (scene == null)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            AsyncOperation operation = new AsyncOperation(() => Engine.UnloadSceneNow(scene), false) { allowSceneActivation = true };
            Engine.AddOperation(operation);
            return operation;
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public struct AsyncOperationHandle<TObject>
    {
        private readonly object key;
        internal AsyncOperationHandle(object key) => this.key = key;

        /// <summary>
        /// Result looks the key up again on every read and is set at once, so WaitForCompletion
        /// never waits; in Addressables the Result stays unset until the load has completed.
        /// </summary>
        public TObject Result => (TObject)(object)Engine.GetAsset(key);
        public TObject WaitForCompletion() => Result;
    }

    public static class Addressables
    {
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) => new AsyncOperationHandle<TObject>(key);
    }
}
