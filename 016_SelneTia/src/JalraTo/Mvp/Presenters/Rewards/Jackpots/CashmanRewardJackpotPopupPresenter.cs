/*
 * Reward popup for a jackpot win. The initialisation payload provides the prize value used by the
 * base class's reward bands. It closes and reports invalid rewards the same way as the coin reward
 * popup.
 */
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Presenters.Rewards.Jackpots
{
    public class CashmanRewardJackpotPopupPresenter : AbstractCashmanRewardPresenter, IInitializeStateHandler<ICashmanRewardJackpotInitializer>
    {
        private ICashmanRewardJackpotInitializer _payload;

        public void OnInitializeState(ICashmanRewardJackpotInitializer payload)
        {
            _payload = payload;
        }

        protected override ICoinRewardPrizeValue CoinRewardPrizeValue
        {
            // Reads the prize through the stored payload, so it needs OnInitializeState to have
            // run first.
            get { return _payload.RewardPrizeValue; }
        }

        public override void Close()
        {
            Dispatch(StateMachineEvents.Triggers.OpenCashmanRewardsPopup);
        }

        public override void RaiseNotValidRewardError()
        {
            // The error's callback restarts the application.
            ThrowError(Error.GenericError.WithCallBack(ApplicationModel.RestartApplication, false));
        }
    }
}
