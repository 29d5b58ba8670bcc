/*
 * Target action naming the ad placement to show; the placement string is stored without checks.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions.Impl
{
    public class LiveOpsDisplayAdTargetAction : ILiveOpsDisplayAdTargetAction
    {
        public LiveOpsDisplayAdTargetAction(string placementName)
        {
            PlacementName = placementName;
        }

        public string PlacementName { get; private set; }
    }
}
