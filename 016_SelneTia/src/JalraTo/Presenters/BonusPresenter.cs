/*
 * Base for bonus dialogs: subclasses supply the rewards to show, the collect call and the state to
 * go to next, and they report completion through OnCollectCallComplete. Models are fetched from
 * Locator on every access.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Bonus;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.LevelUp;
using JalraTo.Mvp.Models.Bonus;
using SelneTia.JalraTo.Mvp.Models.Wallet;

namespace SelneTia.JalraTo.Presenters
{
    public abstract class BonusPresenter : PresenterBehaviour
    {
        public event Action OnCollectCallComplete;

        /// <summary>
        /// The event has no default handler, so it is raised only when a listener is attached.
        /// </summary>
        protected void CollectCallComplete()
        {
            if (OnCollectCallComplete != null)
            {
                OnCollectCallComplete();
            }
        }

        protected ICashmanBonusModel BonusModel { get { return Locator.Get<ICashmanBonusModel>(); } }

        protected ICashmanWalletModel WalletModel { get { return Locator.Get<ICashmanWalletModel>();}}

        protected GameModel GameModel { get { return Locator.Get<GameModel>(); } }

        protected LevelUpModel LevelUpModel { get { return Locator.Get<LevelUpModel>(); } }

        private void OnDestroy()
        {
            // Subclasses wrap their promise handlers with Lambda, and those wrappers are
            // invalidated here when the object is destroyed.
            InvalidateLambdas();
        }

        /// <summary>
        /// The display balance is synchronized before NextState leaves the dialog.
        /// </summary>
        public void DisplayCoinAmountAndClose()
        {
            DisplayNewCoinBalance();
            NextState();
        }

        private void DisplayNewCoinBalance()
        {
            WalletModel.SynchronizeDisplayBalance();
        }

        /// <summary>
        /// Overrides should call this base method so that OnCollectCallComplete still fires.
        /// </summary>
        protected virtual void OnBonusCollected(IBonusesCollectedData data)
        {
           CollectCallComplete();
        }

        public abstract List<Reward> GetRewards();

        public abstract void CollectBonus();

        protected abstract void NextState();

        /// <summary>
        /// The check has to run first, because the returned flag is read from LevelUpModel straight
        /// after it.
        /// </summary>
        public bool CheckUnlockGameInCategory(IGameConfiguration game)
        {
            LevelUpModel.CheckUnlockGameInCategory(game);
            return LevelUpModel.IsFirstUnlockedGameInCategory.Value;
        }
    }
}
