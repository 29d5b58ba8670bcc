using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Plugins.Notifications
{
    /// <summary>
    /// The platform's notifications: registration for push, local notifications on channels, the
    /// tray and the badge. Its reports come back as events.
    /// </summary>
    public interface INotificationsBridge
    {
        event Action<ErrorLevel, string> MessageLogged;
        event Action<IList<INotificationData>> ReceivedNotifications;
        event Action<INotificationData> NotificationClicked;
        /// <summary>
        /// Gives the provider name and the registration id.
        /// </summary>
        event Action<string, string> Registered;
        event Action<string> RegistrationError;

        INotificationSettings Settings { get; set; }
        bool Enabled { get; set; }
        byte[] RawDeviceToken { get; }
        string RegistrationId { get; }
        int Badge { get; set; }

        bool Initialize();
        int GetNextPushNotificationId();
        void CreateNotificationChannel(string id, string channelName, string description, int colourArgb, ImportanceLevel importance, bool badges);
        void SetRemoteNotificationChannel(string id);
        bool TryScheduleLocalNotification(out int id, string channelId, string title, string text, IDictionary<string, string> userData = null,
            string profile = null, int secondsDelay = 0, bool restoreOnReboot = true);
        void CancelLocalNotification(int notificationId);
        void CancelAllLocalNotifications();
        void HideNotification(int id);
        void HideAllDeliveredNotifications();
    }
}
