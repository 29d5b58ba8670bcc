namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions
{
    /// <summary>
    /// Connects the player to Facebook.
    /// </summary>
    public interface ILiveOpsFacebookTargetAction : ILiveOpsTargetAction
    {
    }
}
