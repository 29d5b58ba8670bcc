/*
 * Read-only adapter that exposes a notification received from UTNotifications through
 * INotificationData, reading each property from the wrapped object on every access.
 */
using System.Collections.Generic;
using UTNotifications;

namespace SelneTia.CyleBex.Infrastructure.Notifications
{
    class Notification : INotificationData
    {
        readonly ReceivedNotification _notification;

        public Notification(ReceivedNotification notification)
        {
            _notification = notification;
        }

        public string Title
        {
            get { return _notification.title; }
        }

        public string Text
        {
            get { return _notification.text; }
        }

        public int Id
        {
            get { return _notification.id; }
        }

        public IDictionary<string, string> UserData
        {
            // Returns the wrapped notification's dictionary itself, so changes made through it
            // reach that object.
            get { return _notification.userData; }
        }

        public string Profile
        {
            get { return _notification.notificationProfile; }
        }
    }
}
