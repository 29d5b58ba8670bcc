namespace SelneTia.CyleBex.Plugins.Notifications
{
    /// <summary>
    /// How intrusive the notifications of a channel are. The values are those of Android's
    /// NotificationManager importance, as they are passed to the Java side as numbers.
    /// </summary>
    public enum ImportanceLevel
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4
    }
}
