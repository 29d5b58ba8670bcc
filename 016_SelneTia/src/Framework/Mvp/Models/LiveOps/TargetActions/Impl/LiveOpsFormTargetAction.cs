/*
 * Form target action whose only state is the outcome promise it inherits.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions.Impl
{
    public class LiveOpsFormTargetAction : LiveOpsPromiseTargetAction, ILiveOpsFormTargetAction
    {
        public LiveOpsFormTargetAction()
        {
        }
    }
}
