/*
 * Coin reward popup built on the shared count-up behaviour. Reaching the last reward band fires
 * the animator's "ToClose" trigger as its exit from the multiplier stage.
 */
using SelneTia.JalraTo.Mvp.Presenters.Rewards.CoinRewardPopup;

namespace SelneTia.JalraTo.Mvp.Views.Rewards.CoinRewardPopup
{
    public class CoinRewardPopupView : AbstractCashmanRewardWinView<CoinRewardPopupPresenter>
    {
        private const string TriggerClose = "ToClose";
        protected override string ExitMultiplierStateTriggerName
        {
            get
            {
                return TriggerClose;
            }
        }
    }
}
