/*
 * Holds at most one notification: each add overwrites the previous one, so a flush delivers only
 * the latest.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.Framework.Mvp.Models.Notifications
{
    public class UniqueNoticationPolicy : INotificationPolicy
    {
        public UniqueNoticationPolicy()
            : this(PolicyTypes.Unique)
        {
        }

        public UniqueNoticationPolicy(Enum policyType)
        {
            Type = policyType;
        }

        public Enum Type { get; protected set; }

        /// <summary>
        /// Null means empty: GetNotifications then adds nothing, and ClearNotifications resets it
        /// to null.
        /// </summary>
        public INotification _notification;

        public void AddNotification(INotification notification)
        {
            _notification = notification;
        }

        public void GetNotifications(List<INotification> notificationsQueue)
        {
            if (_notification != null)
            {
                notificationsQueue.Add(_notification);
            }
        }

        public void ClearNotifications()
        {
            _notification = null;
        }
    }
}
