/*
 * Keeps a bounded list of notifications in arrival order and drops the oldest entry once the limit
 * is passed. Reading copies without clearing, so the caller clears separately.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.Framework.Mvp.Models.Notifications
{
    public class QueuedNotificationPolicy : INotificationPolicy
    {
        public QueuedNotificationPolicy(uint notificationLimit)
            : this(notificationLimit, PolicyTypes.Queued)
        {
        }

        private List<INotification> _notifications = new List<INotification>();
        private uint _notificationLimit = uint.MaxValue;

        public QueuedNotificationPolicy(uint notificationLimit, Enum policyType)
        {
            Type = policyType;
            _notificationLimit = notificationLimit;

            // A limit of 0 is treated as unbounded instead of rejecting every notification.
            if (_notificationLimit == 0)
            {
                Log.Warn(this, "Warning: NotificationLimit cannot be 0, changing to MaxValue!");
                _notificationLimit = uint.MaxValue;
            }
        }

        public Enum Type { get; protected set; }

        public void AddNotification(INotification notification)
        {
            _notifications.Add(notification);

            // With limit 4, the fifth add makes Count 5 > 4, so index 0 is removed and the newest
            // four remain.
            if (_notifications.Count > _notificationLimit)
            {
                _notifications.RemoveAt(0);
            }
        }

        public void GetNotifications(List<INotification> notificationsQueue)
        {
            // This appends to the caller's list and leaves the buffer intact; only
            // ClearNotifications empties it.
            if (_notifications.Count > 0)
            {
                notificationsQueue.AddRange(_notifications);
            }
        }

        public void ClearNotifications()
        {
            _notifications.Clear();
        }
    }
}
