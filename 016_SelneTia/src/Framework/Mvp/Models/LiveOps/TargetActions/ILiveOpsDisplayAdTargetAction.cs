/*
 * Target action identified by an ad placement name.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions
{
    public interface ILiveOpsDisplayAdTargetAction : ILiveOpsTargetAction
    {
        string PlacementName { get; }
    }
}
