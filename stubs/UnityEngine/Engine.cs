// Stand-in for the Unity player loop (the host program that calls the scripts). It is simulated time: a frame
// advances Time by a fixed step and nothing sleeps. The host (example/) registers scene builders and assets,
// boots the engine and runs frames; the rest of the stubs hook into the loop from here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public static readonly SceneData Prefab = new SceneData("Prefabs");
        public readonly List<GameObject> roots = new List<GameObject>();
        public readonly string path;
        public bool loaded;

        public SceneData(string path) => this.path = path;
        public string name => Path.GetFileNameWithoutExtension(path);
    }

    public static class Engine
    {
        public const double FrameTime = 1.0 / 60.0;
        private const double Epsilon = 1e-6;

        /// <summary>Where Debug and the stand-ins print for a person.</summary>
        public static TextWriter Output = Console.Out;
        public static bool QuitRequested { get; private set; }

        internal static event Action EarlyUpdate;
        internal static event Action Resetting;
        internal static SceneData Building;
        internal static SceneData ActiveSceneData;
        internal static readonly SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad") { loaded = true };
        internal static readonly List<SceneData> LoadedScenes = new List<SceneData>();
        internal static double time;
        internal static int frameCount;

        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<object, Object> assets = new Dictionary<object, Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static readonly LoopContext context = new LoopContext();

        public static void RegisterScene(string path, Action builder) => sceneBuilders[path] = builder;
        public static void RegisterAsset(object key, Object asset) => assets[key] = asset;
        internal static bool HasScene(string path) => sceneBuilders.ContainsKey(path);

        internal static Object GetAsset(object key) =>
            assets.TryGetValue(key, out Object asset) ? asset : throw new KeyNotFoundException($"No asset registered under the key {key}");

        /// <summary>An asset as a loaded one: its data is in place before its Awake and OnEnable run.</summary>
        public static T Asset<T>(string name, Action<T> fill = null) where T : ScriptableObject
        {
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = name;
            Serializer.FillDefaults(asset);
            fill?.Invoke(asset);
            Load(asset);
            return asset;
        }

        /// <summary>Builds a prefab: an object outside every scene that gets no messages until instantiated.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build, params Type[] components)
        {
            SceneData previous = Building;
            Building = SceneData.Prefab;
            try
            {
                GameObject root = new GameObject(name, components);
                build(root);
                return root;
            }
            finally
            {
                Building = previous;
            }
        }

        /// <summary>Runs the RuntimeInitializeOnLoadMethod methods before and after the first (empty) scene.</summary>
        public static void Boot(params Assembly[] assemblies)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            RunInitializers(assemblies, RuntimeInitializeLoadType.BeforeSceneLoad);
            SceneData first = new SceneData("Init") { loaded = true };
            LoadedScenes.Add(first);
            ActiveSceneData = first;
            RunInitializers(assemblies, RuntimeInitializeLoadType.AfterSceneLoad);
        }

        private static void RunInitializers(Assembly[] assemblies, RuntimeInitializeLoadType loadType)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (MethodInfo method in assemblies.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(flags)))
            {
                RuntimeInitializeOnLoadMethodAttribute attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                if (attribute != null && attribute.loadType == loadType)
                {
                    Call(() => method.Invoke(null, null));
                }
            }
        }

        public static void Run(double seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            // Time moves by exactly one 1/60 s step per frame, whatever the host's clock does,
            // unlike Unity, which advances it by the real length of each frame.
            time += FrameTime;
            frameCount++;
            foreach (AsyncOperation operation in operations.ToList())
            {
                Call(operation.Tick);
                if (operation.isDone)
                {
                    operations.Remove(operation);
                }
            }
            // Trigger checks run once per frame, just ahead of Update, and no FixedUpdate is sent,
            // unlike Unity, which steps physics on its fixed timestep and so can run it zero or
            // several times in one frame.
            Physics();
            Call(() => EarlyUpdate?.Invoke());
            List<MonoBehaviour> behaviours = LiveComponents().OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.awoken && b.isActiveAndEnabled))
            {
                if (!behaviour.destroyed && !behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            SendToStarted(behaviours, "Update");
            context.RunPending();
            RunCoroutines();
            SendToStarted(LiveComponents().OfType<MonoBehaviour>().ToList(), "LateUpdate");
            DestroyPending();
        }

        private static void SendToStarted(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.destroyed && behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, message);
                }
            }
        }

        /// <summary>OnApplicationQuit reaches every script on an active object; the loop then ends.</summary>
        internal static void Quit()
        {
            if (QuitRequested)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in LiveComponents().OfType<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy).ToList())
            {
                Send(behaviour, "OnApplicationQuit");
            }
            QuitRequested = true;
        }

        /// <summary>Clears every scene, object, coroutine and registration, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            LoadedScenes.Append(DontDestroyScene).ToList().ForEach(DestroyRoots);
            LoadedScenes.Clear();
            DontDestroyScene.roots.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            operations.Clear();
            touching.Clear();
            sceneBuilders.Clear();
            assets.Clear();
            context.Clear();
            ActiveSceneData = null;
            Building = null;
            time = 0;
            frameCount = 0;
            QuitRequested = false;
            Resetting?.Invoke();
        }

        #region Objects and messages

        internal static IEnumerable<GameObject> AllGameObjects() =>
            LoadedScenes.Append(DontDestroyScene).SelectMany(s => s.roots.ToList())
                .SelectMany(r => r.transform.SelfAndDescendants()).Select(t => t.gameObject);

        internal static IEnumerable<Component> LiveComponents() =>
            AllGameObjects().SelectMany(g => g.components.ToList()).Where(c => !c.destroyed);

        internal static void MoveToScene(GameObject go, SceneData scene)
        {
            if (go.transform.parent == null)
            {
                go.sceneData?.roots.Remove(go);
            }
            go.sceneData = scene;
            scene?.roots.Add(go);
        }

        internal static bool Send(Object target, string message, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), message, args.Length);
            return method != null && Call(() => method.Invoke(target, args));
        }

        /// <summary>The most derived declaration of that name wins, private ones included.</summary>
        private static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            if (messages.TryGetValue((type, name, argCount), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            }
            return messages[(type, name, argCount)] = found;
        }

        /// <summary>An exception is logged and the loop goes on, as in Unity.</summary>
        internal static bool Call(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return false;
            }
        }

        internal static void Load(ScriptableObject asset)
        {
            Send(asset, "Awake");
            Send(asset, "OnEnable");
        }

        internal static void Awaken(MonoBehaviour behaviour)
        {
            behaviour.awoken = true;
            Send(behaviour, "Awake");
            if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy && !behaviour.enableSent)
            {
                behaviour.enableSent = true;
                Send(behaviour, "OnEnable");
            }
        }

        private static IEnumerable<GameObject> ActiveSubtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList().Where(c => c.gameObject.activeSelf))
            {
                foreach (GameObject descendant in ActiveSubtree(child.gameObject))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>Awake (once) and OnEnable down the hierarchy, for an object that became active.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.InWorld || Building == go.scene.data)
            {
                return;
            }
            foreach (GameObject node in ActiveSubtree(go))
            {
                foreach (MonoBehaviour behaviour in node.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!node.activeInHierarchy || behaviour.destroyed)
                    {
                        continue;
                    }
                    if (!behaviour.awoken)
                    {
                        Awaken(behaviour);
                    }
                    else if (!behaviour.enableSent)
                    {
                        behaviour.enableSent = true;
                        Send(behaviour, "OnEnable");
                    }
                }
            }
        }

        /// <summary>OnDisable down the hierarchy; the objects' coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject node in ActiveSubtree(go).ToList())
            {
                foreach (MonoBehaviour behaviour in node.components.OfType<MonoBehaviour>().ToList())
                {
                    Disable(behaviour);
                }
            }
        }

        /// <summary>The script's coroutines stop, and OnDisable follows an OnEnable.</summary>
        private static void Disable(MonoBehaviour behaviour)
        {
            StopCoroutines(c => c.owner == behaviour);
            if (behaviour.enableSent)
            {
                behaviour.enableSent = false;
                Send(behaviour, "OnDisable");
            }
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (!wasActive && isActive)
            {
                Activate(go);
            }
            else if (wasActive && !isActive)
            {
                Deactivate(go);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed || obj.destroyPending)
            {
                return;
            }
            obj.destroyPending = true;
            pendingDestroy.Add(obj);
        }

        private static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                List<Object> batch = pendingDestroy.ToList();
                pendingDestroy.Clear();
                batch.ForEach(DestroyNow);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && go.InWorld)
                {
                    Deactivate(go);
                }
                List<GameObject> nodes = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
                foreach (MonoBehaviour behaviour in nodes.SelectMany(n => n.components).OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
                {
                    Send(behaviour, "OnDestroy");
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                else
                {
                    go.sceneData?.roots.Remove(go);
                }
                foreach (GameObject node in nodes)
                {
                    node.components.ForEach(c => c.destroyed = true);
                    node.destroyed = true;
                }
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour)
                {
                    Disable(behaviour);
                    if (behaviour.awoken)
                    {
                        Send(behaviour, "OnDestroy");
                    }
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                // A destroyed ScriptableObject gets only OnDisable here, unlike Unity, which also
                // sends it OnDestroy.
                if (obj is ScriptableObject)
                {
                    Send(obj, "OnDisable");
                }
                obj.destroyed = true;
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine coroutine in coroutines.Where(which))
            {
                coroutine.done = true;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.done || coroutine.lastStepFrame == frameCount)
                {
                    continue;
                }
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                    continue;
                }
                if (coroutine.waitingFor != null && !coroutine.waitingFor.done
                    || coroutine.waitingOperation != null && !coroutine.waitingOperation.isDone
                    || time + Epsilon < coroutine.resumeAt)
                {
                    continue;
                }
                coroutine.waitingFor = null;
                coroutine.waitingOperation = null;
                Step(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Runs the coroutine up to its next yield: null waits a frame, WaitForSeconds its time, a Coroutine
        /// or AsyncOperation until it is done, and an IEnumerator runs nested.</summary>
        private static void Step(Coroutine coroutine)
        {
            coroutine.lastStepFrame = frameCount;
            while (!coroutine.done)
            {
                if (coroutine.stack.Count == 0)
                {
                    coroutine.done = true;
                    return;
                }
                IEnumerator top = coroutine.stack.Peek();
                bool moved = false;
                if (!Call(() => moved = top.MoveNext()))
                {
                    coroutine.done = true;
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds wait:
                        coroutine.resumeAt = time + wait.seconds;
                        return;
                    case Coroutine other when !other.done:
                        coroutine.waitingFor = other;
                        return;
                    case AsyncOperation operation when !operation.isDone:
                        coroutine.waitingOperation = operation;
                        return;
                    case IEnumerator nested:
                        coroutine.stack.Push(nested);
                        continue;
                    case Coroutine _:
                    case AsyncOperation _:
                        continue;
                    default:
                        return;
                }
            }
        }

        #endregion

        #region Scenes and physics

        internal static void AddOperation(AsyncOperation operation) => operations.Add(operation);

        internal static void LoadSceneNow(string path, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                LoadedScenes.ToList().ForEach(UnloadSceneNow);
            }
            SceneData scene = new SceneData(path) { loaded = true };
            LoadedScenes.Add(scene);
            if (mode == LoadSceneMode.Single || ActiveSceneData == null)
            {
                ActiveSceneData = scene;
            }
            Building = scene;
            try
            {
                Call(sceneBuilders[path]);
            }
            finally
            {
                Building = null;
            }
            foreach (GameObject root in scene.roots.ToList().Where(r => r.activeSelf))
            {
                Activate(root);
            }
        }

        /// <summary>Objects that a destroyed script creates on its way out land in the scene too: they go as well.</summary>
        private static void DestroyRoots(SceneData scene)
        {
            for (int pass = 0; pass < 5 && scene.roots.Count > 0; pass++)
            {
                scene.roots.ToList().ForEach(DestroyNow);
            }
        }

        internal static void UnloadSceneNow(SceneData scene)
        {
            DestroyRoots(scene);
            scene.loaded = false;
            LoadedScenes.Remove(scene);
            if (ActiveSceneData == scene)
            {
                ActiveSceneData = LoadedScenes.FirstOrDefault();
            }
        }

        /// <summary>Trigger enter and exit from overlapping radii: a physics engine is not rebuilt.</summary>
        private static void Physics()
        {
            // Only trigger enter and exit come out of this step: no OnTriggerStay and no collision
            // messages are sent, while Unity sends both.
            List<Collider> colliders = LiveComponents().OfType<Collider>().Where(c => c.gameObject.activeInHierarchy).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // A pair needs only one trigger and two different objects, and no Rigidbody is
                    // asked for, unlike Unity, which sends trigger messages only when one of the
                    // pair has a Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b))
                    {
                        now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                    }
                }
            }
            foreach ((Collider a, Collider b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                SendTrigger("OnTriggerEnter", a, b);
            }
            foreach ((Collider a, Collider b) in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToList())
            {
                SendTrigger("OnTriggerExit", a, b);
            }
            touching = now;
        }

        private static void SendTrigger(string message, Collider a, Collider b)
        {
            foreach (MonoBehaviour behaviour in a.gameObject.GetComponents<MonoBehaviour>().Where(m => m.awoken))
            {
                Send(behaviour, message, b);
            }
            foreach (MonoBehaviour behaviour in b.gameObject.GetComponents<MonoBehaviour>().Where(m => m.awoken))
            {
                Send(behaviour, message, a);
            }
        }

        #endregion

        /// <summary>`await Task.Yield()` continues on the next frame of the loop.</summary>
        private sealed class LoopContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                lock (queue)
                {
                    queue.Enqueue((callback, state));
                }
            }

            public void RunPending()
            {
                int count;
                lock (queue)
                {
                    count = queue.Count;
                }
                for (int i = 0; i < count; i++)
                {
                    (SendOrPostCallback callback, object state) item;
                    lock (queue)
                    {
                        item = queue.Dequeue();
                    }
                    Call(() => item.Item1(item.Item2));
                }
            }

            public void Clear()
            {
                lock (queue)
                {
                    queue.Clear();
                }
            }
        }
    }
}
