using System.Collections.Generic;

namespace SelneTia.CyleBex.Plugins.Notifications
{
    /// <summary>
    /// A notification as the platform plugin reports it: shown text, id, the custom data sent with
    /// it and the profile it was shown with.
    /// </summary>
    public interface INotificationData
    {
        string Title { get; }
        string Text { get; }
        int Id { get; }
        IDictionary<string, string> UserData { get; }
        string Profile { get; }
    }
}
