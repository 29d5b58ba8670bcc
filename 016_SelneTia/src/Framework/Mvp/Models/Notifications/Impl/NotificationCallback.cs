/*
 * Non-generic base so callbacks for different notification types can be stored and published
 * together.
 */
namespace SelneTia.Framework.Mvp.Models.Notifications.Impl
{
    public abstract class NotificationCallback
    {
        public abstract void Publish(INotification notification);
    }
}
