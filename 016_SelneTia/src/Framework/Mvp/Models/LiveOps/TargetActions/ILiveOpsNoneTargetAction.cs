namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions
{
    /// <summary>
    /// No action.
    /// </summary>
    public interface ILiveOpsNoneTargetAction : ILiveOpsTargetAction
    {
    }
}
