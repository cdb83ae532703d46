// Stand-in for the smaller parts of UnityEngine: Debug (to the console), Time, Application, Input, Screen,
// the attributes the scripts use, and the plain components (Animator, ParticleSystem, Camera, colliders,
// CanvasGroup) and assets (Sprite, AnimationClip). A renderer and a physics engine are not rebuilt.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public interface ILogger
    {
        void Log(LogType logType, object message);
    }

    public static class Debug
    {
        private sealed class Logger : ILogger
        {
            public void Log(LogType logType, object message) =>
                Engine.Output.WriteLine(logType == LogType.Log ? $"{message}" : $"[{logType}] {message}");
        }

        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message) => unityLogger.Log(LogType.Log, message);
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);

        public static void LogException(Exception exception)
        {
            string where = exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            unityLogger.Log(LogType.Exception, $"{exception.GetType().Name}: {exception.Message} {where}");
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts the same 1/60 s here and there is no timeScale, unlike Unity, where
        /// deltaTime is the measured and scaled length of the last frame.
        /// </summary>
        public static float deltaTime => (float)Engine.FrameTime;
        public static float time => (float)Engine.time;
    }

    public static class Application
    {
        public static void Quit() => Engine.Quit();
    }

    /// <summary>The host moves the mouse.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080 in this stub, unlike Unity, which reports the size of
        /// the actual window or screen.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
    }

    #region Attributes

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public abstract class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class SpaceAttribute : PropertyAttribute { }

    public sealed class TextAreaAttribute : PropertyAttribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public sealed class MinAttribute : PropertyAttribute
    {
        public MinAttribute(float min) { }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    /// <summary>AddComponent adds the required components first.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }

    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad,
        BeforeSceneLoad
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeLoadType loadType { get; }

        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) => this.loadType = loadType;
    }

    #endregion

    /// <summary>Blank placeholder art: a name only.</summary>
    public class Sprite : Object { }

    public class AnimationClip : Object { }

    /// <summary>Plays a state by name and says so; there is no animation to run.</summary>
    public class Animator : Behaviour
    {
        public void Play(string stateName)
        {
            Engine.Output.WriteLine($"[Animator] {name} plays {stateName}");
        }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) => this.constant = constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>A view on its particle system, as in Unity.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) => this.system = system;
            public MinMaxCurve startLifetime => system.startLifetime;
        }

        [SerializeField] private MinMaxCurve startLifetime = 1f;

        public MainModule main => new MainModule(this);

        public void Play()
        {
            Engine.Output.WriteLine($"[Particles] {name} plays");
        }

        /// <summary>
        /// Stop does nothing in this stub, unlike Unity, where it halts the system's emission.
        /// </summary>
        public void Stop() { }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main =>
            Engine.LiveComponents().OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
    }

    /// <summary>Overlap is a distance check between the objects' positions: enough for trigger enter and exit.</summary>
    public abstract class Collider : Component
    {
        public bool isTrigger;

        internal abstract float Reach { get; }

        internal bool Overlaps(Collider other) =>
            (transform.position - other.transform.position).magnitude <= Reach + other.Reach;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// The capsule counts as a sphere of this radius, scaled by the wider of its X and Z
        /// scales, so its height and direction play no part, unlike a Unity capsule.
        /// </summary>
        internal override float Reach => radius * Mathf.Max(transform.lossyScale.x, transform.lossyScale.z);
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    /// <summary>Scene loads and unloads advance with the engine's frames.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private readonly Action activate;
        private readonly int startFrame = Engine.frameCount;

        internal AsyncOperation(Action activate, bool waitsForActivation)
        {
            this.activate = activate;
            allowSceneActivation = !waitsForActivation;
        }

        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; }

        /// <summary>Loading takes a frame, then progress stops at 0.9 until activation is allowed.</summary>
        internal void Tick()
        {
            if (Engine.frameCount > startFrame)
            {
                progress = 0.9f;
            }
            if (progress >= 0.9f && allowSceneActivation && !isDone)
            {
                activate();
                progress = 1f;
                isDone = true;
            }
        }
    }
}
