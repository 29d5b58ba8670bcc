/*
 * A policy with an enum type that collects notifications, hands them out by filling a list the
 * caller supplies, and can be cleared.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.Framework.Mvp.Models.Notifications
{
    public interface INotificationPolicy
    {
        void AddNotification(INotification notification);
        void GetNotifications(List<INotification> notificationsQueue);
        void ClearNotifications();
        
        Enum Type { get; }
    }
}
