/*
 * Builds a collectables box delivery Notification as a promise, from a CollectablesBoxesFactory
 * and the delivery notification data.
 */
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Boxes;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory
{
    public interface ICollectablesNotificationFactory
    {
        IPromise<Notification> CreateCollectablesBoxDeliveryNotification(
            CollectablesBoxesFactory boxesFactory,
            IBoxDeliveryNotification deliveryNotification);
    }
}
