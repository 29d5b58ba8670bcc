using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Plugins.Notifications
{
    /// <summary>
    /// What the bridge starts with: the first push id, the platforms to register with, the
    /// profiles and the lock-screen visibility.
    /// </summary>
    public interface INotificationSettings
    {
        int InitialPushNotificationId { get; }
        bool RegisterForGoogleNotifications { get; }
        bool RegisterForIosNotifications { get; }
        bool RegisterForAmazonNotifications { get; }
        IEnumerable<INotificationProfile> Profiles { get; }
        VisiblityLevel NotificationVisiblityLevel { get; }
        string GoogleSenderId { get; }
        bool RestoreNotificationsOnRebootByDefault { get; }
        bool EnableOnStart { get; }

        /// <summary>
        /// Raised when the settings were checked again, e.g. after an edit.
        /// </summary>
        event Action OnValidated;
    }
}
