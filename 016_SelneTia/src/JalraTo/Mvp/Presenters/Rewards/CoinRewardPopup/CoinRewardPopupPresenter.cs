/*
 * Reward popup for a collected coin prize. The prize value comes from the state's initialisation
 * payload and feeds the base class's reward bands. Closing returns to the rewards popup, and an
 * invalid reward shows a generic error whose callback restarts the application.
 */
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Presenters.Rewards.CoinRewardPopup
{
    public class CoinRewardPopupPresenter : AbstractCashmanRewardPresenter, IInitializeStateHandler<ICoinRewardPrizeValue>
    {
        private ICoinRewardPrizeValue _collectedRewardPrize;

        public void OnInitializeState(ICoinRewardPrizeValue collectedRewardPrize)
        {
            // Stored for CoinRewardPrizeValue, which stays null until this runs.
            _collectedRewardPrize = collectedRewardPrize;
        }

        protected override ICoinRewardPrizeValue CoinRewardPrizeValue
        {
            get { return _collectedRewardPrize; }
        }

        public override void RaiseNotValidRewardError()
        {
            // The error's callback is set to restart the application.
            ThrowError(Error.GenericError.WithCallBack(ApplicationModel.RestartApplication, false));
        }

        public override void Close()
        {
            // Closing opens the rewards popup rather than returning to a previous state.
            Dispatch(StateMachineEvents.Triggers.OpenCashmanRewardsPopup);
        }
    }
}
