/*
 * Typed subscriber list for one notification type: the base Publish call casts the notification to
 * T and passes it to every subscribed action.
 */
using System;

namespace SelneTia.Framework.Mvp.Models.Notifications.Impl
{
    public class NotificationCallback<T> : NotificationCallback where T : INotification
    {
        private event Action<T> Actions;

        public void Subscribe(Action<T> action)
        {
            Actions += action;
        }

        public void Unsubscribe(Action<T> action)
        {
            Actions -= action;
        }

        public bool IsEmpty
        {
            // Removing the last subscriber leaves the delegate null, so this becomes true again.
            get { return Actions == null; }
        }

        public void UnsubscribeAll()
        {
            Actions = null;
        }

        public override void Publish(INotification notification)
        {
            if (Actions != null)
            {
                // A non-null notification of another type makes this cast throw
                // InvalidCastException.
                Actions((T) notification);
            }
        }
    }
}
