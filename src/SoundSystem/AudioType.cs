namespace SoundSystem{

    /**
     * This enables sound classification for better views in the Unity Editor.
     */
    public enum AudioType
    {
        Music,
        Ambience,
        SFX,
        Speech,
        /// <summary>
        /// None has no mixer group; such sounds are logged and left unrouted.
        /// </summary>
        None
    }
}
