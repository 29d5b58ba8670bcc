namespace SelneTia.CyleBex.Plugins.Notifications
{
    /// <summary>
    /// How much a message of the bridge matters; Message is an ordinary report of what it did.
    /// </summary>
    public enum ErrorLevel
    {
        Debug,
        Message,
        Info,
        Warn,
        Error
    }
}
