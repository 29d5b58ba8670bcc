/*
 * Interstitial display action with no data; only its type carries meaning.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions.Impl
{
    public class LiveOpsInterstitialDisplayAction : ILiveOpsInterstitialDisplayAction
    {
        public LiveOpsInterstitialDisplayAction()
        {
        }
    }
}
