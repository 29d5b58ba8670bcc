using SelneTia.Framework.Mvp.Models.Wallet;
using StateMachineEvents;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    /// <summary>
    /// Feature presenter for Ads Reward
    /// </summary>
    public class AdsRewardPresenter : PresenterBehaviour, StateMachine.IInitializeStateHandler<string>
    {
        /// <summary>
        /// The amount arrives as a string and is only stored for display here; no parsing or range
        /// check happens in this presenter.
        /// </summary>
        private readonly MutableBindableProperty<string> _awardedCoins = new MutableBindableProperty<string>();

        /// <summary>
        /// Awarded Coins popped from ADS after playing
        /// </summary>
        public BindableProperty<string> AwardedCoins { get { return _awardedCoins; } }

        /// <summary>
        /// Receiver of the awarded coins, needs to be called before entering this state
        /// </summary>
        /// <param name="payload">string version of awarded coins</param>
        public void OnInitializeState(string payload)
        {
            _awardedCoins.Value = payload;
        }

        /// <summary>
        /// invoked when the collecting animation of money is complete
        /// </summary>
        public void OnCollectComplete()
        {
            // Balance is synchronized before leaving so the display matches the wallet once the
            // collect animation ends.
            Locator.Get<IWalletModel>().SynchronizeDisplayBalance();
            Back<Triggers>();
        }
    }
}
