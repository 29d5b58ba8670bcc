/*
 * Turns the accumulated level-up reward into an ordered list of display rewards and ends the
 * level-up state. GetRewards adds coins first, then an unlocked bet, then unlocked games. Games
 * are ordered standard before high roller, and by id within each group. CollectBonus and PlayGame
 * both go through CollectRewardsAndExit. That method credits the displayed coin balance, marks the
 * reward collected on LevelUpModel and steps the state machine back.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.JalraTo.Presenters;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.ProductStore;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.LevelUp;
using SelneTia.Framework.Mvp.Models.User;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class LevelUpPresenter : RewardPresenter
    {
        /// <summary>
        /// Read from LevelUpModel on each access, so every use sees the model's current reward
        /// rather than a snapshot.
        /// </summary>
        private CumulativeLevelUpReward AccumulatedReward => LevelUpModel.Reward;

        public int CurrentLevel => UserModel.UserExperience.Value.Level;

        public BindableProperty<bool> IsFirstUnlockedGameInCategory => LevelUpModel.IsFirstUnlockedGameInCategory;

        public void ResetIsFirstUnlockedGameInCategory()
        {
            LevelUpModel.ResetIsFirstUnlockedGameInCategory();
        }

        #region RewardPresenter implementation
        public override void CollectBonus()
        {
            CollectRewardsAndExit();
        }

        protected override void NextState()
        {
            this.Back<StateMachineEvents.Triggers>();
        }

        public override List<Reward> GetRewards()
        {
            var rewards = new List<Reward>();

            //The order in which you add rewards will determine the order in which they appear
            if (AccumulatedReward.HasCoinReward)
            {
                rewards.Add(new Reward(AccumulatedReward.Coins));
            }

            if (AccumulatedReward.HasUnlockedBet)
            {
                // The bool constructor of Reward is used for the unlocked-bet entry.
                rewards.Add(new Reward(true));
            }

            if (AccumulatedReward.HasUnlockedGames)
            {
                rewards.AddRange(FilterUnlockGamesByType(AccumulatedReward.UnlockedGames));
            }

            return rewards;
        }

        public void CollectRewardsAndExit()
        {
            // Coins are added to the display balance from the reward before Collect is called on
            // the model.
            WalletModel.IncrementDisplayBalance(AccumulatedReward.Coins);
            LevelUpModel.Collect();
            this.Back<StateMachineEvents.Triggers>();
        }

        /// <summary>
        /// Navigates in the background to allow confetti to fall and triggers the game load if it is expected to be
        /// long as to block for animation autoload to avoid game lag.
        /// </summary>
        public void PlayGame(IGameConfiguration gameConfiguration)
        {
            // The game's load is scheduled here only when it is not the first unlocked game in its
            // category; otherwise this method schedules nothing.
            if (!LevelUpModel.IsFirstUnlockedGameInCategory.Value)
            {
                LevelUpModel.ScheduleGameLoad(gameConfiguration);
            }

            // Update Model CurrentCategory to match current game category
            var category = GameModel.GetCategoryByGame(gameConfiguration);
            // Switches the model's current category to the one holding the chosen game before the
            // state is left.
            GameModel.ChangeCategory(category.Name);

            CollectRewardsAndExit();
        }

        private IList<Reward> FilterUnlockGamesByType(ICollection<IGameConfiguration> unlockedGames)
        {
            var rewards = new List<Reward>();

            var sortedGamesList = unlockedGames.ToList();
            // Sorting happens in place on the new list, so the passed collection's order is
            // untouched.
            sortedGamesList.Sort(CompareGamesByType);
            foreach (var game in sortedGamesList)
            {
                rewards.Add(new Reward(game, GetRewardGameType(game.GameId)));
            }
            return rewards;
        }

        private int CompareGamesByType(IGameConfiguration x, IGameConfiguration y)
        {
            // Puts standard games before high-roller games and orders by GameId within the same
            // kind. For example, standard 5 against high roller 3 returns -1, so 5 comes first;
            // standard 7 against standard 4 returns 1, so 4 comes first.
            if (GameModel.IsGameHighRoller(x.GameId) == GameModel.IsGameHighRoller(y.GameId))
            {
                return x.GameId.CompareTo(y.GameId);
            }

            if (GameModel.IsGameHighRoller(x.GameId) && !GameModel.IsGameHighRoller(y.GameId))
            {
                return 1;
            }

            return -1;           
        }

        private Reward.GameType GetRewardGameType(int gameId)
        {
            return IsHighRollerGame(gameId) ? Reward.GameType.HighRoller : Reward.GameType.Standard;
        }

        private bool IsHighRollerGame(int gameId)
        {
            return GameModel.IsGameHighRoller(gameId);
        }

        #endregion
    }
}
