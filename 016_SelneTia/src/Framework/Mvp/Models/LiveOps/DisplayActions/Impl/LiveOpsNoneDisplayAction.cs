/*
 * Display action with no data, used where nothing is shown.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions.Impl
{
    public class LiveOpsNoneDisplayAction : ILiveOpsNoneDisplayAction
    {
        public LiveOpsNoneDisplayAction()
        {
        }
    }
}
