namespace SoundSystem{

    /**
     * This enables sound classification for better views in the Unity Editor.
     */
    public enum AudioType
    {
        /// <summary>
        /// None is the default value and has no mixer group; such sounds are logged and left unrouted.
        /// </summary>
        None,
        Music,
        Ambience,
        SFX,
        Speech
    }
}
