/*
 * Builds a bonus win Notification from reward win info and returns it as a promise.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory
{
    public interface IBonusWinNotificationFactory
    {
        IPromise<Notification> CreateBonusNotification(IRewardBonusWinInfo winInfo);
    }
}
