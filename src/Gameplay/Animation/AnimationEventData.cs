using UnityEngine;

namespace Gameplay.Animation
{
    /// <summary>
    ///     Base data for events raised throughout an animation.
    /// </summary>
    public abstract class AnimationEventData : ScriptableObject
    {
        /// <summary>
        /// Every hook does nothing by default, so a subclass overrides only the events it handles.
        /// </summary>
        public virtual void OnAnimationTrigger(GameObject gameObject = null) { }

        public virtual void OnRandomAnimationTrigger(GameObject gameObject = null) { }

        public virtual void OnAnimationEnd(GameObject gameObject = null) { }
    }
}
