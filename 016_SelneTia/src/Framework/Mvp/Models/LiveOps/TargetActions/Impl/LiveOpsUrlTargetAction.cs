/*
 * Target action holding a URL string, stored as given without checks.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions.Impl
{
    public class LiveOpsUrlTargetAction : ILiveOpsUrlTargetAction
    {
        public LiveOpsUrlTargetAction(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }
    }
}
