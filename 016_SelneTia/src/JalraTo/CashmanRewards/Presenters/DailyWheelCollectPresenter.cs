/*
 * Presenter for the daily wheel collect message. It reports the last daily prize and whether it
 * was a vault win, and it adds that prize to the displayed balance when collected.
 */
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Wallet;

namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    public class DailyWheelCollectPresenter : PresenterBehaviour
    {
        private CashmanRewardsModel RewardsModel
        {
            get { return Locator.Get< CashmanRewardsModel >(); }
        }

        private ICashmanWalletModel WalletModel
        {
            get { return Locator.Get<ICashmanWalletModel>(); }
        }

        public bool IsVault
        {
            get { return RewardsModel.DailyReward.LastWinWasVault; }
        }

        public long PrizeValue
        {
            get { return RewardsModel.DailyReward.LastCoinReward; }
        }

        public void OnCollectClicked()
        {
            // The balance is raised first, and then the close trigger is dispatched with true.
            ShowNewUserBalance();
            Dispatch( StateMachineEvents.Triggers.CloseDailyWheelCollectMessage, true );
        }

        private void ShowNewUserBalance()
        {
            WalletModel.IncrementDisplayBalance(RewardsModel.DailyReward.LastCoinReward);
        }
    }
}
