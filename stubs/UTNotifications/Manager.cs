// Stands in for the UTNotifications plugin: the notifications manager of a device with no notification service.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    /// <summary>
    /// Keeps the notifications it is given, the badge and the enabled switch, but no service shows
    /// or delivers them: no registration id is sent and nothing is received or clicked.
    /// </summary>
    public class Manager
    {
        private static readonly Manager _instance = new Manager();

        private readonly Dictionary<int, ReceivedNotification> _notifications = new Dictionary<int, ReceivedNotification>();
        private bool _enabled;
        private int _badge;

        public static Manager Instance
        {
            get { return _instance; }
        }

        public event Action<string, string> OnSendRegistrationId;
        public event Action<IList<ReceivedNotification>> OnNotificationsReceived;
        public event Action<ReceivedNotification> OnNotificationClicked;

        /// <summary>
        /// False: there is no notification service to start.
        /// </summary>
        public bool Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId)
        {
            return false;
        }

        public bool NotificationsEnabled()
        {
            return _enabled;
        }

        public void SetNotificationsEnabled(bool enabled)
        {
            _enabled = enabled;
        }

        public int GetBadge()
        {
            return _badge;
        }

        public void SetBadge(int badge)
        {
            _badge = badge;
        }

        public void PostLocalNotification(string title, string text, int id, IDictionary<string, string> userData, string notificationProfile)
        {
            _notifications[id] = new ReceivedNotification(title, text, id, userData, notificationProfile);
        }

        public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id, IDictionary<string, string> userData, string notificationProfile)
        {
            _notifications[id] = new ReceivedNotification(title, text, id, userData, notificationProfile);
        }

        public void ScheduleNotificationRepeating(DateTime firstTriggerDateTime, int intervalSeconds, string title, string text, int id, IDictionary<string, string> userData, string notificationProfile)
        {
            _notifications[id] = new ReceivedNotification(title, text, id, userData, notificationProfile);
        }

        public void CancelNotification(int id)
        {
            _notifications.Remove(id);
        }

        public void CancelAllNotifications()
        {
            _notifications.Clear();
        }

        /// <summary>
        /// Nothing is on show, so there is nothing to hide.
        /// </summary>
        public void HideNotification(int id)
        {
        }

        public void HideAllNotifications()
        {
        }
    }
}
