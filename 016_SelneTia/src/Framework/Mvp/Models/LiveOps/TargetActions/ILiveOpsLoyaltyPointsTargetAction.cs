/*
 * Promise-based target action that exposes a number of loyalty points awarded.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions
{
    public interface ILiveOpsLoyaltyPointsTargetAction : ILiveOpsPromiseTargetAction
    {
        long PointsAwarded { get; }
    }
}
