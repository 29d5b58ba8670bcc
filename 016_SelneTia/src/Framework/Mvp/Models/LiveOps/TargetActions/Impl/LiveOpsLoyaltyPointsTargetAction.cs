/*
 * Loyalty-points reward target action; the awarded amount is stored as given and the result flows
 * through the inherited promise.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions.Impl
{
    public class LiveOpsLoyaltyPointsTargetAction : LiveOpsPromiseTargetAction, ILiveOpsLoyaltyPointsTargetAction
    {
        public LiveOpsLoyaltyPointsTargetAction(long pointsAwarded)
        {
            PointsAwarded = pointsAwarded;
        }

        public long PointsAwarded { get; private set; }
    }
}
