/*
 * Runs the in-game jackpot win popup. On Awake it caches the total of single jackpot wins and asks
 * the jackpots model to collect and consume them. Two events must both happen before a failure is
 * reported: the collect result arriving and OnOpenSequenceComplete being called. An error is shown
 * only if the collect failed. ExitState adds the current game and jackpot wins to the display
 * balance. It then either goes back, adding the cached jackpot total, or returns to the game with
 * CollectJackpotFailed.
 */
using System;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Jackpots;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.Framework.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Wallet;
using IWalletModel = SelneTia.Framework.Mvp.Models.Wallet.IWalletModel;

namespace SelneTia.JalraTo.Mvp.Presenters.Jackpots.Wins
{
    public class InGameJackpotWinPopupPresenter : PresenterBehaviour
    {
        private long _cachedTotalJackpotWin;

        public long TotalJackpotWin
        {
            get { return _cachedTotalJackpotWin; }
        }

        private readonly MutableBindableProperty<bool> _collectSucessfull = new MutableBindableProperty<bool>();

        public BindableProperty<bool> CollectSucessfull
        {
            get { return _collectSucessfull; }
        }

        /// <summary>
        /// These two flags together gate Evaluate, so the result and the opening sequence can
        /// finish in either order.
        /// </summary>
        private bool _collectWasDispached;
        private bool _onOpenSequenceComplete;

        protected virtual ICashmanJackpotsModel JackpotsModel
        {
            get { return Locator.Get<ICashmanJackpotsModel>(); }
        }

        protected virtual IGdkModel GdkModel
        {
            get { return Locator.Get<IGdkModel>(); }
        }

        private IWalletModel WalletModel
        {
            get { return Locator.Get<IWalletModel>(); }
        }

        private void Awake()
        {
            Collect();
        }

        private void Collect()
        {
            // Cached before the collect call consumes the wins, so TotalJackpotWin keeps the
            // amount to add later in ExitState.
            _cachedTotalJackpotWin = JackpotsModel.GetJackpotWinsTotal<IJackpotSingleWin>();

            JackpotsModel.CollectAndConsumeJackpotWins<IJackpotSingleWin>()
                .Then(OnCollectAndConsumeJackpotWins)
                .Fail(OnCollectAndConsumeJackpotWinsFail);
        }

        private void OnCollectAndConsumeJackpotWins()
        {
            // The success path does not call Evaluate, because Evaluate only acts when the collect
            // has failed.
            _collectSucessfull.Value = true;
            _collectWasDispached = true;
        }

        private void OnCollectAndConsumeJackpotWinsFail(Exception error)
        {
            _collectSucessfull.Value = false;
            _collectWasDispached = true;

            Evaluate();
        }

        public void OnOpenSequenceComplete()
        {
            _onOpenSequenceComplete = true;
            Evaluate();
        }

        private void Evaluate()
        {
            // Example: the failure arrives first and Evaluate returns because the opening is not
            // yet complete. Later OnOpenSequenceComplete sets the second flag, and Evaluate throws
            // the error with ExitState as its callback.
            if (_collectWasDispached && _onOpenSequenceComplete && !CollectSucessfull.Value)
            {
                ThrowError(GameError.CollectJackpotFailed, ExitState);
            }
        }

        public void ExitState()
        {
            WalletModel.IncrementDisplayBalance(GdkModel.CurrentGameWin);
            WalletModel.IncrementDisplayBalance(GdkModel.CurrentJackpotWin);

            if (CollectSucessfull.Value)
            {
                Back<StateMachineEvents.Triggers>();
                WalletModel.IncrementDisplayBalance(TotalJackpotWin);
            }
            else
            {
                // Reached after a failed collect, so the jackpot total is not added to the display
                // balance.
                Dispatch(StateMachineEvents.Triggers.BackToGame, GameError.CollectJackpotFailed);
            }
        }
    }
}
