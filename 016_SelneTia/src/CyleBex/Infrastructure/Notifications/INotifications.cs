/*
 * Contract for scheduling and handling notifications. Registered reports two strings,
 * ReceivedNotification delivers a list and NotificationClicked delivers a single item. Enabled and
 * Badge can both be read and set.
 */
using System;
using System.Collections.Generic;


namespace SelneTia.CyleBex.Infrastructure.Notifications
{
    public interface INotifications
    {
        event Action<string, string> Registered;
        event Action<IList<INotificationData>> ReceivedNotification;
        event Action<INotificationData> NotificationClicked;

        bool Enabled { get; set; }
        string RegistrationId { get; }
        
        int Badge { get; set; }
        /// <summary>
        /// Returns the integer id that CancelNotification and HideNotification take. data and
        /// profile default to null, and both time values default to 0.
        /// </summary>
        int ScheduleNotification(string title, string text, IDictionary<string, string> data = null, string profile = null, int secondsDelay = 0, int intervalSeconds = 0);
        void CancelNotification(int notificationId);
        void HideNotification(int notificationId);

        void CancelAllNotifications();
        void HideAllNotifications();
    }
}
