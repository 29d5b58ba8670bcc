namespace SelneTia.CyleBex.Plugins.Notifications
{
    /// <summary>
    /// How much of a notification a locked screen shows. The values are those of Android's
    /// Notification visibility, as they are passed to the Java side as numbers.
    /// </summary>
    public enum VisiblityLevel
    {
        Private = 0,
        Public = 1,
        Secret = -1
    }
}
