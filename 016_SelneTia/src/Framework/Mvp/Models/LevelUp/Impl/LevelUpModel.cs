/*
 * Tracks the level up to which level-up rewards were collected (PreviousLevel) and the player's
 * current level, and derives the pending reward from the gap between them. Each experience change
 * moves CurrentLevel; a level drop resets both to the new level, and the first level seen also
 * sets PreviousLevel. Collect closes the gap, and IsPending is true while the two differ.
 */
using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Game.Data.Impl;
using SelneTia.Framework.Mvp.Models.Level;
using SelneTia.Framework.Mvp.Models.User;

namespace SelneTia.Framework.Mvp.Models.LevelUp.Impl
{
    public class LevelUpModel : Model
    {
        /// <summary>
        /// The mutable properties stay private; callers get them through the read-only
        /// BindableProperty getters below.
        /// </summary>
        private readonly MutableBindableProperty<bool> _isFirstUnlockedGameInCategory
            = new MutableBindableProperty<bool>(false);
        private readonly MutableBindableProperty<IGameConfiguration> _pendingGame = new MutableBindableProperty<IGameConfiguration>();

        protected override void Initialize()
        {
            var userModel = Get<IUserModel>();
            userModel.UserExperience.OnChange += OnLevelChanged;

            if (userModel.UserExperience.Value != null)
            {
                // Applies the current experience at once, because OnChange only reports later
                // changes.
                OnLevelChanged(userModel.UserExperience.Value);
            }
        }

        public override void Reset()
        {
            var userModel = Get<IUserModel>();
            if (userModel.UserExperience.Value != null)
            {
                // Zeroing PreviousLevel makes OnLevelChanged set it to the new level, so no reward
                // is pending after a reset.
                PreviousLevel = 0;
                OnLevelChanged(userModel.UserExperience.Value);
            }
        }

        protected override void Dispose()
        {
            var userModel = Get<IUserModel>();
            userModel.UserExperience.OnChange -= OnLevelChanged;
        }

        private bool AreBetsUnlockedAtLevels(int previousLevel, int currentLevel)
        {
            var gdkModel = Get<IGdkModel>();
            IGameConfiguration game = gdkModel.CurrentGame;
            // Outside a game (in the lobby) there is no bet range, so no bet is unlocked.
            if (game == null)
            {
                return false;
            }
            IBetConfiguration previous = new BetConfiguration(game, previousLevel);
            IBetConfiguration current = new BetConfiguration(game, currentLevel);
            // The bet configuration at each level gives a maximum bet level; a higher maximum at
            // the current level means a bet was unlocked.
            return previous.MaxBetLevel < current.MaxBetLevel;
        }

        private int CurrentLevelInTheApp
        {
            get { return Get<IUserModel>().UserExperience.Value.Level; }
        }

        protected virtual void OnLevelChanged(IPlayerExperience value)
        {
            // A drop sets both levels to the new value, so nothing is pending and no reward is
            // shown for it.
            if (IsLevelDown(CurrentLevel, value.Level))
            {
                CurrentLevel = value.Level;
                PreviousLevel = value.Level;
            }
            else
            {
                CurrentLevel = value.Level;
                // 0 means no level has been recorded yet, so the first value seen becomes the
                // baseline instead of counting as a level-up.
                if (PreviousLevel == 0)
                {
                    PreviousLevel = value.Level;
                }
            }
        }

        public virtual void ForceLevelUpdate()
        {
            // Clears any pending level-up without collecting a reward.
            CurrentLevel = CurrentLevelInTheApp;
            PreviousLevel = CurrentLevelInTheApp;
        }

        protected virtual bool IsLevelDown(int previous, int current)
        {
            return previous > current;
        }

        public int PreviousLevel { get; set; }
        public int CurrentLevel { get; protected set; }

        protected virtual long RewardAmount
        {
            get
            {
                // Sums rewards for the levels after PreviousLevel up to CurrentLevel:
                // PreviousLevel 5 and CurrentLevel 8 add levels 6, 7 and 8. Levels missing from
                // the level model's table add nothing, since GetLevels clamps to the loaded range.
                return Get<ILevelModel>().GetLevels(PreviousLevel + 1, CurrentLevel).Sum(level => level.Reward);
            }
        }

        protected virtual bool HasUnlockedBet
        {
            get { return AreBetsUnlockedAtLevels(PreviousLevel, CurrentLevel); }
        }

        public BindableProperty<bool> IsFirstUnlockedGameInCategory
        {
            get { return _isFirstUnlockedGameInCategory; }
        }

        public BindableProperty<IGameConfiguration> PendingGame
        {
            get { return _pendingGame; }
        }

        public bool IsPending
        {
            get { return PreviousLevel != CurrentLevel; }
        }

        public virtual CumulativeLevelUpReward Reward
        {
            get
            {
                // The second argument is the number of levels gained, for example 8 - 5 = 3.
                return new CumulativeLevelUpReward(
                    CurrentLevel,
                    CurrentLevel - PreviousLevel,
                    RewardAmount,
                    HasUnlockedBet);
            }
        }

        public virtual void Collect()
        {
            PreviousLevel = CurrentLevel;
        }
    }
}
