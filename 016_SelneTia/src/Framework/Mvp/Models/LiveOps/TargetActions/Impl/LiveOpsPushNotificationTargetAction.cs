/*
 * Push-notification target action with no data.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions.Impl
{
    public class LiveOpsPushNotificationTargetAction : ILiveOpsPushNotificationTargetAction
    {
        public LiveOpsPushNotificationTargetAction()
        {
        }
    }
}
