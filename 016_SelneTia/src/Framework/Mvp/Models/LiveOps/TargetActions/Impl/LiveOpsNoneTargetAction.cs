/*
 * Target action with no data, used where there is no target.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions.Impl
{
    public class LiveOpsNoneTargetAction : ILiveOpsNoneTargetAction
    {
        public LiveOpsNoneTargetAction()
        {
        }
    }
}
