/*
 * Coordinates the level-up animation with the wallet's display balance and the level-up model.
 * CollectCoinReward adds the reward coins to the display balance and collects any reward the popup
 * will not show. When the animation ends, the flow waits for a running balance animation through a
 * one-shot change handler. It then either dispatches to the level-up state for the popup or marks
 * the animation finished. Leaving the state mid-animation syncs the balance, collects and snaps
 * the animations. Destroying the object exits the game in the level-up model and clears the
 * LevelingUp flag on the actions queue.
 */
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.StateMachine;
using UnityEngine;
using JalraTo.Mvp.Models.LevelUp;
using SelneTia.Framework.Mvp.Models.Wallet;

namespace JalraTo.Mvp.Presenters.LevelUp
{
    public class LevelUpAnimationPresenter : PresenterBehaviour, IExitStateHandler
    {
        protected virtual ICashmanWalletModel WalletModel
        {
            get { return Locator.Get<ICashmanWalletModel>(); }
        }

        protected virtual ICashmanLevelUpModel LevelUpModel
        {
            get { return Locator.Get<ICashmanLevelUpModel>(); }
        }

        protected virtual ActionsModel ActionsModel
        {
            get { return Locator.Get<ActionsModel>(); }
        }

        public long LevelUpCoinReward
        {
            // A missing reward yields 0 coins, so CollectCoinReward then adds nothing to the
            // balance.
            get { return LevelUpModel.CurrentLevelUpReward == null ? 0 : LevelUpModel.CurrentLevelUpReward.Coins; }
        }

        private void OnDestroy()
        {
            LevelUpModel.ExitGame();
            ActionsModel.ClearDisabledFlag(ActionsQueueDisabledFlag.LevelingUp);
        }

        public void CollectCoinReward()
        {
            WalletModel.IncrementDisplayBalance(LevelUpCoinReward);
            // The shown reward is claimed, so the next level-up counts from its level; one that the
            // popup shows is claimed by the popup.
            if (LevelUpModel.CurrentLevelUpReward != null && !LevelUpModel.CurrentLevelUpReward.HasToBeDisplayedInLevelUpPopup())
            {
                LevelUpModel.Collect();
            }
        }

        public void OnLevelUpAnimationCompleted()
        {
            if (WalletModel.BalanceIsAnimating.Value)
            {
                // Defers the popup-or-finish step until the balance animation reports a change.
                WalletModel.BalanceIsAnimating.OnChange += OnBalanceFinishedAnimating;
            }
            else
            {
                OpenLevelUpPopupOrCompleteLevelUpFlow();
            }
        }

        private void OnBalanceFinishedAnimating(bool isAnimating)
        {
            // Unsubscribes first so the handler runs only once. It ignores isAnimating, so any
            // change continues the flow.
            WalletModel.BalanceIsAnimating.OnChange -= OnBalanceFinishedAnimating;
            OpenLevelUpPopupOrCompleteLevelUpFlow();
        }

        private void OpenLevelUpPopupOrCompleteLevelUpFlow()
        {
            if (LevelUpModel.CurrentLevelUpReward.HasToBeDisplayedInLevelUpPopup())
            {
                Dispatch(StateMachineEvents.Triggers.LevelUp); //Go to LevelUpState to show the Popup
            }
            else
            {
                LevelUpModel.MarkLevelUpAnimationFinished();
            }
        }

        public void OnExitState()
        {
            // Only a reward the popup will not show is collected here; a reward for the popup is
            // left for the level-up state.
            if (LevelUpModel.LevelUpAnimationPlaying && !LevelUpModel.CurrentLevelUpReward.HasToBeDisplayedInLevelUpPopup())
            {
                WalletModel.SynchronizeDisplayBalance();
                LevelUpModel.Collect();
                LevelUpModel.SnapLevelUpAnimations();
            }

            // Drops a handler left waiting by OnLevelUpAnimationCompleted when the state exits
            // before the balance stops animating.
            WalletModel.BalanceIsAnimating.OnChange -= OnBalanceFinishedAnimating;
        }
    }
}
