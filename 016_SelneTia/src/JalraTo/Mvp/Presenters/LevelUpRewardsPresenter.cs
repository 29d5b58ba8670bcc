/*
 * Drives the rewards popup shown after a level-up or a completed mission. The popup type defaults
 * to LevelUp, the enum's first value. It switches to Mission only when the state is initialised
 * with a non-null reward list. For level-ups, the reward list is built lazily from the level-up
 * model's cumulative reward the first time it is read. Navigation methods collect level-up rewards
 * where needed, and then dispatch state-machine triggers back to the game or lobby. Most models
 * are fetched from the locator on each access rather than cached.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.DataContracts;
using CashmanReward = SelneTia.JalraTo.Mvp.Views.Rewards.CashmanReward;
using ICashmanReward = SelneTia.JalraTo.Mvp.Views.Rewards.ICashmanReward;


namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class LevelUpRewardsPresenter : PresenterBehaviour, IInitializeStateHandler<IEnumerable<ICashmanReward>>
    {
		public enum RewardPopupTypeEnum
        {
            LevelUp,
            Mission
        }

		private RewardPopupTypeEnum _rewardPopupType;
        /// <summary>
        /// Stays null until a mission payload arrives or the first level-up read builds it.
        /// </summary>
        private IEnumerable<ICashmanReward> _unlockedRewards;

		private ICashmanGameModel GameModel
		{
			get { return Locator.Get<ICashmanGameModel>(); }
		}

		protected global::JalraTo.Mvp.Models.LevelUp.ICashmanLevelUpModel LevelUpModel
        {
			get { return Locator.Get<global::JalraTo.Mvp.Models.LevelUp.ICashmanLevelUpModel>(); }
        }

		protected ActionsModel ActionsModel
        {
            get { return Locator.Get<ActionsModel>(); }
        }

        protected Models.Locale.ICashmanLocaleModel LocaleModel
        {
			get { return Locator.Get<Models.Locale.ICashmanLocaleModel>(); }
        }

		public bool InTheGameLocation
        {
            get { return GameModel.HasCurrentGame; }
        }

        public bool InTheLobbyLocation
        {
            get { return !InTheGameLocation; }
        }

        private string Translate(Enum key)
        {
            return LocaleModel.Translate(key.ToString());
        }

        private string Translate(Enum key, params string[] args)
        {
            return LocaleModel.Translate(key.ToString(), args);
        }

        public string LevelUpHeadingString
        {
            get { return Translate(TranslationKeys.LEVEL_UP_POPUP_LEVEL_REACHED, CurrentLevel.ToString()); }
        }

        public string MissionpHeadingString
        {
            get { return Translate(TranslationKeys.MISSION_REWARDS_POPUP_COMPLETE_MISSION_SUBTITLE); }
        }

        public string MissionCloseButtonString
        {
            get { return Translate(TranslationKeys.MISSION_REWARDS_POPUP_CLOSE_BUTTON); }
        }

        public RewardPopupTypeEnum RewardPopupType
        {
            get { return _rewardPopupType; }
            private set
            {
                _rewardPopupType = value;
            }
        }
        public IEnumerable<ICashmanReward> UnlockedRewards
        {
            get
            {
                // Built only once, on the first read, and only for level-ups. A Mission popup
                // returns exactly the payload it was given.
                if (_unlockedRewards == null && RewardPopupType == RewardPopupTypeEnum.LevelUp)
                    _unlockedRewards = GetRewards();
                return _unlockedRewards;
            }
            private set
            {
                _unlockedRewards = value;
            }
        }

		public void OnInitializeState(IEnumerable<ICashmanReward> payload)
        {
            // A null payload leaves the type at LevelUp, so the list is later derived from the
            // level-up model.
            UnlockedRewards = payload;
            if(UnlockedRewards != null)
                RewardPopupType = RewardPopupTypeEnum.Mission;
        }

        public int CurrentLevel
        {
            get { return LevelUpModel.CurrentLevelUpReward.Level; }
        }

		private Framework.Mvp.Models.LevelUp.CumulativeLevelUpReward AccumulatedReward
        {
            get { return LevelUpModel.CurrentLevelUpReward; }
        }

        /// <summary>
        /// Builds the rewards in a fixed order: a bet unlock, then unlocked games sorted by GameId,
        /// then a high-limit unlock. Each entry is added only when its condition holds, so the list
        /// can be empty.
        /// </summary>
        private IList<ICashmanReward> GetRewards()
        {
            var cashmanReward = new List<ICashmanReward>();

            if (AccumulatedReward.HasUnlockedBet)
                cashmanReward.Add(new CashmanReward(true));

            if (AccumulatedReward.HasUnlockedGames)
                cashmanReward.AddRange(FilterUnlockGamesByType(AccumulatedReward.UnlockedGames));

            // Checks the span of levels just crossed. For example, Level 12 with LevelsAdvanced 3
            // asks whether the high-limit category first unlocked between levels 9 and 12.
            if (GameModel.IsCategoryUnlockedForFirstTimeAtLevels(GameCategory.HighLimit, AccumulatedReward.Level - AccumulatedReward.LevelsAdvanced, AccumulatedReward.Level))
                cashmanReward.Add(new CashmanReward(CashmanRewardType.HLR_UNLOCK_REWARD));

            return cashmanReward;
        }

        private void CollectRewards()
        {
            // Collect runs only when a pending reward exists. The animation-finished mark is
            // always set, even when nothing was collected.
            if (LevelUpModel.CurrentLevelUpReward != null)
            {
                LevelUpModel.Collect();
            }

            LevelUpModel.MarkLevelUpAnimationFinished();
        }

        public void PlayGame(IGameConfiguration gameConfiguration)
        {
            // The navigation action is queued with level-up priority before any trigger is
            // dispatched, so it is already pending when the next state starts.
            ActionsModel.AddAction(new NavigateToGameActions(gameConfiguration, ActionsPriorities.LevelUp));
			// Mission popups leave without collecting, going back to the game if one is open and
			// otherwise to the lobby. Level-up popups collect and always dispatch BackToGame.
			if (RewardPopupType == RewardPopupTypeEnum.Mission)
			{
				if (GameModel.HasCurrentGame)
				{
					Dispatch(StateMachineEvents.Triggers.BackToGame);
				}
				else
				{
					Dispatch(StateMachineEvents.Triggers.ToLobby);
				}

			}
			else
				CollectAndGoToState(StateMachineEvents.Triggers.BackToGame);
		}

        public void CollectAndGoToState(StateMachineEvents.Triggers nextState)
        {
            CollectRewards();
            Dispatch(nextState);
        }

		public void GoToHiRoller()
        {
            // The category is switched before collecting and leaving, so the lobby opens on
            // high-limit games.
            GameModel.ChangeCurrentCategory(GameCategory.HighLimit);
            CollectRewards();
            GoBackToLobby();
        }

        private void GoBackToLobby()
        {
            var gameModel = Locator.Get<ICashmanGameModel>();
            // Passes the current game's Game as the payload, or null when no game is open.
            Dispatch(StateMachineEvents.Triggers.BackToLobby, !gameModel.HasCurrentGame ? null : gameModel.CurrentGame.Game);
        }

        public void GoToTheGame()
        {
            Dispatch(StateMachineEvents.Triggers.BackToGame);
        }

        public void GoToTheLobby()
        {
            Dispatch(StateMachineEvents.Triggers.ToLobby);
        }

        public bool IsApplicationInPortrait
        {
            get { return ApplicationModel.IsApplicationInPortrait; }
        }

		private ICollection<ICashmanReward> FilterUnlockGamesByType(ICollection<IGameConfiguration> unlockedGames)
		{
			var cashmanRewards = new List<ICashmanReward>();
			// Copies the games into a list so sorting leaves the caller's collection unchanged.
			var gamesSortedByType = unlockedGames.ToList();
			gamesSortedByType.Sort(CompareGamesByType);

			foreach (var game in gamesSortedByType)
			{
				// High-roller games are skipped, so they never appear as unlocked-game rewards.
				if (!GameModel.IsGameHighRoller(game.GameId))
				{
					cashmanRewards.Add(new CashmanReward(game, false, GameModel.GetGameTileConfiguration(game)));
				}
			}

			return cashmanRewards;
		}

		private int CompareGamesByType(IGameConfiguration x, IGameConfiguration y)
		{
			// Orders games by GameId.
			return x.GameId.CompareTo(y.GameId);
		}
    }
}
