namespace SelneTia.CyleBex.Plugins.Notifications
{
    /// <summary>
    /// How notifications of one profile look and sound on each platform.
    /// </summary>
    public interface INotificationProfile
    {
        string ProfileName { get; }
        string IosSound { get; }
        string AndroidIcon { get; }
        string AndroidLargeIcon { get; }
        string AndroidIcon5Plus { get; }
        string AndroidSound { get; }
    }
}
