/*
 * Holds one notification's contents: title, text, integer id, a string-to-string UserData map and
 * a profile name.
 */
using System.Collections.Generic;


namespace SelneTia.CyleBex.Infrastructure.Notifications
{
    public interface INotificationData
    {
        string Title { get; }
        string Text { get; }
        int Id { get; }
        IDictionary<string, string> UserData { get; }
        string Profile { get; }
    }
}
