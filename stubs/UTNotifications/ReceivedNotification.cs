// Stands in for the UTNotifications plugin: a notification the device received.
using System.Collections.Generic;

namespace UTNotifications
{
    /// <summary>
    /// Holds a notification's title, text, id, user data and profile, all fixed when constructed.
    /// </summary>
    public class ReceivedNotification
    {
        public readonly string title;
        public readonly string text;
        public readonly int id;
        public readonly IDictionary<string, string> userData;
        public readonly string notificationProfile;

        public ReceivedNotification(string title, string text, int id, IDictionary<string, string> userData, string notificationProfile)
        {
            this.title = title;
            this.text = text;
            this.id = id;
            this.userData = userData;
            this.notificationProfile = notificationProfile;
        }
    }
}
