using UnityEngine;
using Yarn.Unity;

namespace SoundSystem
{
    public enum AudioType
    {
        /// <summary>
        /// None is the default value, so an unassigned source carries no audio category.
        /// </summary>
        None,
        Music,
        Ambience,
        SFX,
        Speech
    }
}
