/*
 * Holds one received notification's title, text, id, user data and profile name as values that are
 * read-only from outside. The five-argument constructor sets all of them, while the empty one
 * leaves the strings and dictionary null and the id zero.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Plugins.Notifications;

namespace SelneTia.CyleBex.Plugins.Notifications.Impl
{
    public class ReceivedNotification : INotificationData
    {
        public ReceivedNotification()
        {
        }

        public ReceivedNotification(string title, string text, int id, IDictionary<string, string> userData, string notificationProfile)
        {
            Title = title;
            Text = text;
            Id = id;
            UserData = userData;
            Profile = notificationProfile;
        }

        public string Title { get; private set; }

        public string Text { get; private set; }

        public int Id { get; private set; }

        public IDictionary<string, string> UserData { get; private set; }

        public string Profile { get; private set; }
    }
}
