/*
 * Target action that carries a URL.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions
{
    public interface ILiveOpsUrlTargetAction : ILiveOpsTargetAction
    {
        string Url { get; }
    }
}
