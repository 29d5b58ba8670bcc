/*
 * Contract for a notification hub: queue notifications, subscribe or unsubscribe callbacks per
 * notification type, dispatch pending notifications, and add or remove policies. An IsEnabled flag
 * comes with Enabled and Disabled events.
 */
using System;

namespace SelneTia.Framework.Mvp.Models.Notifications
{
    public interface INotificationsModel : IModel
    {
        event Action Enabled;
        event Action Disabled;
        
        bool IsEnabled { get; set; }

        void Queue(INotification notification); 
        void Subscribe<TNotification>(Action<TNotification> callback) where TNotification : INotification;
        void DispatchPending();
        void Unsubscribe<TNotification>(Action<TNotification> callback) where TNotification : INotification;
        void UnsubscribeAll();
        void AddPolicy(INotificationPolicy policy);
        void RemovePolicy(INotificationPolicy policy);
    }
}
