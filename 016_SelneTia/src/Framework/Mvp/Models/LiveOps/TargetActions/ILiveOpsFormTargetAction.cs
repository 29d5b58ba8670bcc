namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions
{
    /// <summary>
    /// Sends the details the player typed into a form; Outcome reports the result.
    /// </summary>
    public interface ILiveOpsFormTargetAction : ILiveOpsPromiseTargetAction
    {
    }
}
