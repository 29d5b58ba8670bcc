/*
 * Base for bonus reward screens. On state entry it caches the prize from the subclass, then starts
 * the subclass's collection. Subclasses report the result through OnBonusCollected, which sets
 * CollectSucessfull, or OnBonusCollectionFailed, which raises an invalid-bonus error whose
 * callback restarts the application. NextState syncs the displayed wallet balance and goes to the
 * play screen when a game is in progress, otherwise home.
 */
using System;
using JalraTo.Mvp.Models.Bonus;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.DataContracts;
using StateMachineEvents;

namespace SelneTia.JalraTo.Presenters
{
    public abstract class AbstractCoinRewardBonusPresenter : PresenterBehaviour, ICoinRewardBonusPresenter, IEnterStateHandler, IExitStateHandler
    {
        protected readonly MutableBindableProperty<bool> _collectSucessfull = new MutableBindableProperty<bool>();
        private readonly MutableBindableProperty<long> _prizeValue = new MutableBindableProperty<long>();

        public BindableProperty<bool> CollectSucessfull { get { return _collectSucessfull; } }
        public BindableProperty<long> PrizeValue { get { return _prizeValue; } }

        protected ICashmanBonusModel BonusModel { get { return Locator.Get<ICashmanBonusModel>(); } }
        protected SelneTia.JalraTo.Mvp.Models.Game.ICashmanGameModel GameModel { get { return Locator.Get<ICashmanGameModel>(); } }
        protected ICashmanWalletModel WalletModel { get { return Locator.Get<ICashmanWalletModel>(); } }

        public virtual void OnEnterState()
        {
            // The prize is cached before collection starts, so PrizeValue is already set when a
            // collection result arrives.
            CachePrizeValue();
            CollectBonus();
        }

        protected abstract long GetPrizeValue();
        private void CachePrizeValue()
        {
            _prizeValue.Set(GetPrizeValue());
        }

        public virtual void OnExitState()
        {
            // Flushing the listeners on exit stops subscribers from this visit from reacting on
            // the next one.
            CollectSucessfull.FlushListeners();
        }

        public abstract void OnCollectButton();

        protected abstract void CollectBonus();

        protected void OnBonusCollected(IBonusesCollectedData bonusesCollectedData)
        {
            _collectSucessfull.Value = true;
        }

        protected void OnBonusCollectionFailed(Exception error)
        {
            // Any collection failure leads to the same error, and dismissing it restarts the
            // application.
            ThrowError(Framework.Mvp.Models.Errors.Error.InvalidBonus.WithCallBack(ApplicationModel.RestartApplication), true);
        }

        protected void NextState()
        {
            WalletModel.SynchronizeDisplayBalance();
            // For example, when HasCurrentGame is false the trigger is ToHomeScreen; when it is
            // true the trigger is ToPlayScreen.
            Dispatch(!GameModel.HasCurrentGame ? Triggers.ToHomeScreen : Triggers.ToPlayScreen, null);
        }
    }
}
