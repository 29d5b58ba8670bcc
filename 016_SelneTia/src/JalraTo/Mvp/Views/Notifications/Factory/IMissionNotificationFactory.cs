/*
 * Builds a mission Notification promise, where the flag marks a completed objective.
 */
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.JalraTo.Mvp.Views.Notifications.Factory
{
    public interface IMissionNotificationFactory
    {
        IPromise<Notification> CreateMissionNotification(
            bool isObjectiveCompleted);
    }
}
