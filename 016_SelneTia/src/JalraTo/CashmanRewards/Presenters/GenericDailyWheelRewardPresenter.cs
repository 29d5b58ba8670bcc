/*
 * Shows the result of a daily wheel spin and pays it out when the player collects. IsVault and
 * PrizeValue read the last win straight from the rewards model's daily reward on each access, so
 * they always reflect the model's latest spin. Collecting first adds the last coin reward to the
 * wallet's display balance and only then dispatches the close trigger. OnInitializeState forwards
 * the win view's audio start time to whatever listens on OnLoadView.
 */
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.JalraTo.StateMachine;

namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    public class GenericDailyWheelRewardPresenter : Mvp.Presenters.PresenterBehaviour
    {
        private ICashmanRewardsModel RewardsModel
        {
            get { return Locator.Get<ICashmanRewardsModel>(); }
        }

        private ICashmanWalletModel WalletModel
        {
            get { return Locator.Get<ICashmanWalletModel>(); }
        }

        public event System.Action<double> OnLoadView;

        public bool IsVault
        {
            get
            {
                return RewardsModel.DailyReward.LastWinWasVault;
            }
        }

        public long PrizeValue
        {
            get
            {
                return RewardsModel.DailyReward.LastCoinReward;
            }
        }

        public void OnCollectClicked()
        {
            // The balance is raised before the close trigger is dispatched, so the new amount is
            // already in the wallet model when the state changes.
            ShowNewUserBalance();
            Dispatch(StateMachineEvents.Triggers.CloseDailyWheelCollectMessage, true);
        }

        private void ShowNewUserBalance()
        {
            // Adds the daily reward's last coin reward to the display balance, not a separately
            // stored prize.
            WalletModel.IncrementDisplayBalance(RewardsModel.DailyReward.LastCoinReward);
        }

        public void OnInitializeState(double winViewAudioStartTime)
        {
            // The start time is passed through unchanged, so a listening view can line its
            // animation up with the win audio.
            OnLoadView.Call(winViewAudioStartTime);
        }
    }
}
