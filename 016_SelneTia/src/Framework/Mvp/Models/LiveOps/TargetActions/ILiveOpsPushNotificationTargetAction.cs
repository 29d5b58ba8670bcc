namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions
{
    /// <summary>
    /// Asks the player to allow push notifications.
    /// </summary>
    public interface ILiveOpsPushNotificationTargetAction : ILiveOpsTargetAction
    {
    }
}
