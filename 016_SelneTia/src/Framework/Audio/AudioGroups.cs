namespace SelneTia.Framework.Audio
{
    /// <summary>
    /// Audio mixing groups, so sounds and music can be controlled apart.
    /// </summary>
    public enum AudioGroups
    {
        /// <summary>
        /// used in Foreground
        /// </summary>
        Sounds,
        /// <summary>
        /// used in Background
        /// </summary>
        Music
    }
}
