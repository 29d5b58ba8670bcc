/*
 * Tracks the gap between the level the player last claimed a reward for and the level the player
 * is at now, and turns that gap into a CumulativeLevelUpReward. Init subscribes to the user
 * model's experience changes so CurrentLevel follows the player, while the claimed level is read
 * and written through PreviousLevel on another level-up model. Reward sums coins and asks the game
 * model for bet and game unlocks over that range, and Collect closes the gap. It also holds a game
 * scheduled for loading and a flag telling whether a game has the lowest unlock level in its
 * category.
 */
using System.Collections.Generic;
using SelneTia.Framework.Mvp;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;
using SelneTia.Framework.Mvp.Models.User;

namespace SelneTia.Framework.Mvp.Models.LevelUp
{
    public class LevelUpModel : Model, ILevelUpModel
    {
        //Constructors
        public LevelUpModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel)
        {

        }

        //Overrides
        protected override void Init()
        {
            // Must stay paired with the removal in Destroy, or the handler stays attached to the
            // user model after this model is destroyed.
            SubscribeToLevelChange();
        }

        protected override void Destroy()
        {
            UnsubscribeFromLevelChange();
        }

        public override void Reset()
        {
            // Zero means unset: the next experience change copies the reported level into it, so
            // no range is left pending from before the reset.
            PreviousLevel = 0;
        }

        //Infrastructure
        private ICategory GetCategoryByGame(IGameConfiguration game)
        {
            return Locator.Get<IGameModel>().GetCategoryByGame(game);
        }

        private void SubscribeToLevelChange()
        {
            Locator.Get<IUserModel>().UserExperience.OnChange += OnLevelChanged;
        }

        private void UnsubscribeFromLevelChange()
        {
            Locator.Get<IUserModel>().UserExperience.OnChange -= OnLevelChanged;
        }

        bool AreBetsUnlockedAtLevels(int previousLevel, int currentLevel)
        {
            return Locator.Get<IGameModel>().AreBetsUnlockedAtLevels(previousLevel, currentLevel);
        }

        ICollection<IGameConfiguration> GamesUnlockedAtLevels(int previousLevel, int currentLevel)
        {
            return Locator.Get<IGameModel>().GamesUnlockedAtLevels(previousLevel, currentLevel);
        }

        private int CurrentLevelInTheApp
        {
            get { return Locator.Get<IUserModel>().UserExperience.Value.Level; }
        }
        private List<ILevel> Levels
        {
            get { return Locator.Get<IUserModel>().UserLevels.Value; }
        }

        //Internal Read-Synchronize
        private void OnLevelChanged(IPlayerExperience value)
        {
            // A drop in level, say from 10 to 1, discards any unclaimed range by setting both
            // levels to the new one. On a rise only CurrentLevel moves, so the range grows until
            // Collect. The exception is an unset claimed level of zero, which is seeded with the
            // first level seen.
            if (IsLevelDown(CurrentLevel, value.Level))
            {
                CurrentLevel = value.Level;
                PreviousLevel = value.Level;
            }
            else
            {
                CurrentLevel = value.Level;
                if (PreviousLevel == 0)
                {
                    PreviousLevel = value.Level;
                }
            }
        }

        public void ForceLevelUpdate()
        {
            CurrentLevel = CurrentLevelInTheApp;
            PreviousLevel = CurrentLevelInTheApp;
        }

        private bool IsLevelDown(int previous, int current)
        {
            return previous > current;
        }

        //Last level claim by the UI, kept by the lobby's level-up model too: a claim through either is a claim for both
        protected virtual int PreviousLevel
        {
            get { return Locator.Get<Impl.LevelUpModel>().PreviousLevel; }
            set { Locator.Get<Impl.LevelUpModel>().PreviousLevel = value; }
        }
        protected virtual int CurrentLevel { get; set; } //User level in the App

        //Computed Properties
        private long RewardAmount
        {
            get
            {
                long totalCoins = 0;
                // The list index is used as the level number, and the loop covers indices
                // PreviousLevel up to CurrentLevel minus one. From 3 to 5 it adds Levels[3].Reward
                // and Levels[4].Reward; when the levels are equal the total is 0.
                for (int level = PreviousLevel; level < CurrentLevel; level++)
                {
                    totalCoins += Levels[level].Reward;
                }
                return totalCoins;
            }
        }

        private bool HasUnlockedBet
        {
            get
            {
                return AreBetsUnlockedAtLevels(PreviousLevel, CurrentLevel);
            }
        }

        private ICollection<IGameConfiguration> UnlockedGames
        {
            get
            {
                return GamesUnlockedAtLevels(PreviousLevel, CurrentLevel); 
            }
        }

        private readonly MutableBindableProperty<bool> _isFirstUnlockedGameInCategory = new MutableBindableProperty<bool>(false);

        public BindableProperty<bool> IsFirstUnlockedGameInCategory
        {
            get { return _isFirstUnlockedGameInCategory; }
        }

        //External Read-Synchronize
        private readonly MutableBindableProperty<IGameConfiguration> _pendingGame = new MutableBindableProperty<IGameConfiguration>(); 
        public BindableProperty<IGameConfiguration> PendingGame
        {
            get { return _pendingGame; }
        }        

        public bool IsPending
        {
            get { return PreviousLevel != CurrentLevel; }
        }

        public CumulativeLevelUpReward Reward
        {
            get
            {
                // Nothing is cached: every read builds a new object from the range as it stands,
                // so keep the returned object to keep those values.
                int level = CurrentLevel;
                int levelsAdvanced = CurrentLevel - PreviousLevel;
                long coins = RewardAmount;
                bool unlockedBet = HasUnlockedBet;
                ICollection<IGameConfiguration> unlockedGames = UnlockedGames;
                return new CumulativeLevelUpReward(level, levelsAdvanced, coins, unlockedBet, unlockedGames);
            }
        }

        //IMPORTANT: Collect() will update the UI, Reward after this call will  return 0 values because PreviousLevel == CurrentLevel = User's Level
        public void Collect()
        {
            PreviousLevel = CurrentLevel;
        }

        public void ApplyFakeReward(int previous, int current)
        {
            // Writes the range directly instead of taking it from experience data. With previous
            // at or above current, the coin loop adds nothing.
            PreviousLevel = previous;
            CurrentLevel = current;
        }

        public void ScheduleGameLoad(IGameConfiguration game)
        {
            _pendingGame.Value = game;
        }

        public void ClearPendingGameLoad()
        {
            ClearIsFirstUnlockedGameInCategory();
            _pendingGame.Value = null;
        }

        public void ClearIsFirstUnlockedGameInCategory()
        {
            _isFirstUnlockedGameInCategory.Value = false;
        }

        public void CheckUnlockGameInCategory(IGameConfiguration game)
        {

            _isFirstUnlockedGameInCategory.Value = false;
            // Only tiles that are GameTile count. With none, the minimum stays int.MaxValue and
            // the flag is true only if the game's own unlock level is int.MaxValue.
            int minimumUnlockLevel = int.MaxValue;
            var currentCategory = GetCategoryByGame(game);
            foreach (ITileConfiguration config in currentCategory.Tiles)
            {
                GameTile tile = config as GameTile;
                if (tile != null)
                {
                    int gameLevel = Locator.Get<IGameModel>().GetUnlockLevel(tile.Game);
                    if (gameLevel < minimumUnlockLevel)
                        minimumUnlockLevel = gameLevel;
                }
            }

            // Ties count: with unlock levels 5, 5 and 8 in a category, both level-5 games get
            // true.
            _isFirstUnlockedGameInCategory.Value = Locator.Get<IGameModel>().GetUnlockLevel(game) == minimumUnlockLevel;
        }

        public void ResetIsFirstUnlockedGameInCategory()
        {
            _isFirstUnlockedGameInCategory.Value = false;
        }
    }
}
