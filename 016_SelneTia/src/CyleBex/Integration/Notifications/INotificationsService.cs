/*
 * Wraps scheduling, cancelling and hiding of notifications. Scheduling reports success as a bool
 * and gives the new notification's id through an out parameter. Events announce registration with
 * two strings and clicks with the notification data. Enabled, RegistrationId and Badge are exposed
 * as properties.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Notifications;

namespace SelneTia.CyleBex.Integration.Notifications
{
    public interface INotificationsService
    {
        event Action<string, string> Registered;
        event Action<INotificationData> NotificationClicked;
        bool Enabled { get; set; }
        string RegistrationId { get; }
        int Badge { get; set; }

        /// <summary>
        /// With the defaults, data and profile are null and both the delay and the interval are
        /// zero seconds.
        /// </summary>
        bool TryScheduleNotification(out int id,
            string title,
            string text,
            IDictionary<string, string> data = null,
            string profile = null,
            int secondsDelay = 0,
            int intervalSeconds = 0);

        /// <summary>
        /// The localised title and text, when given, are shown instead of the plain ones.
        /// </summary>
        bool TryScheduleNotification(out int id,
            string title,
            string text,
            IDictionary<string, string> data,
            string profile,
            int secondsDelay,
            string localisedTitle,
            string localisedText);

        void CancelNotification(int notificationId);
        void HideNotification(int notificationId);
        void CancelAllNotifications();
        void HideAllNotifications();
    }
}
