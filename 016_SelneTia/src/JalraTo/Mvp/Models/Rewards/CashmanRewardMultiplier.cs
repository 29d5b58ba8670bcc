/*
 * Tracks the player's reward multiplier XP against a table of levels. A default five-level table
 * is built on first use, and init data replaces it. Player data updates the bindable multiplier
 * info, and every derived property reads that info. So player data must arrive before the levels,
 * the progress or the achieved list are read. The router subscriptions are added in the
 * constructor and removed in the finalizer.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.JalraTo.Mvp.Models.Rewards
{
    public class CashmanRewardMultiplier
    {
        private List<CashmanRewardMultiplierLevel> _levels;

        private readonly IDataRouterService _dataRouter;
        private readonly MutableBindableProperty<IRewardMultiplierInfo> _rewardMultiplierInfo = new MutableBindableProperty<IRewardMultiplierInfo>();

        public BindableProperty<IRewardMultiplierInfo> RewardMultiplierInfo { get { return _rewardMultiplierInfo; } }

        /// <summary>
        /// Built lazily with default thresholds; the properties below scan it in order and treat it
        /// as sorted by ascending Xp.
        /// </summary>
        public List<CashmanRewardMultiplierLevel> Levels
        {
            get
            {
                if (_levels == null)
                {
                    _levels = new List<CashmanRewardMultiplierLevel>
                    {
                        new CashmanRewardMultiplierLevel(1.0f, 0),
                        new CashmanRewardMultiplierLevel(1.5f, 1000),
                        new CashmanRewardMultiplierLevel(2.0f, 2000),
                        new CashmanRewardMultiplierLevel(3.0f, 3000),
                        new CashmanRewardMultiplierLevel(5.0f, 10000)
                    };
                }

                return _levels;
            }
        }

        public List<CashmanRewardMultiplierLevel> MultiplierLevelsAchieved
        {
            get
            {
                var achievedMultiplierLevels = new List<CashmanRewardMultiplierLevel>();

                // Reads through Levels, so the defaults apply until init data arrives.
                foreach (var level in Levels)
                {
                    if (_rewardMultiplierInfo.Value.Xp >= level.Xp)
                    {
                        achievedMultiplierLevels.Add(level);
                    }
                }

                // When the XP is below every threshold, the first level is still returned;
                // CurrentLevel returns null in the same case.
                if (achievedMultiplierLevels.Count == 0)
                    achievedMultiplierLevels.Add(Levels[0]);

                return achievedMultiplierLevels;
            }
        }

        /// <summary>
        /// Returns the last level whose threshold the XP reaches. With the default table, XP 1500
        /// passes 0 and 1000, giving the 1.5 level; XP below the first threshold gives null.
        /// </summary>
        public CashmanRewardMultiplierLevel CurrentLevel
        {
            get
            {
                CashmanRewardMultiplierLevel previousLevel = null;

                foreach (var level in Levels)
                {
                    if (_rewardMultiplierInfo.Value.Xp >= level.Xp)
                    {
                        previousLevel = level;
                    }
                }

                return previousLevel;
            }
        }

        /// <summary>
        /// Returns the first level whose threshold is above the XP. With the default table, XP 1500
        /// gives the 2.0 level at 2000; XP of 10000 or more gives null.
        /// </summary>
        public CashmanRewardMultiplierLevel NextLevel
        {
            get
            {
                foreach (var level in Levels)
                {
                    if (_rewardMultiplierInfo.Value.Xp < level.Xp)
                    {
                        return level;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the fraction of the way from the current level to the next. At the top level,
        /// when there is no next level, it is 1.0.
        /// </summary>
        public float CurrentLevelProgress
        {
            get
            {
                var currentLevel = CurrentLevel;
                var nextLevel = NextLevel;

                if (nextLevel == null)
                    return 1.0f;

                // A null current level counts as a threshold of 0. For a table that starts at 500
                // and XP 200, this gives 200 / 500 = 0.4.
                var currentLevelXp = currentLevel != null ? currentLevel.Xp : 0L;
                var currentLevelRemainingXpToNextLevel = nextLevel.Xp - currentLevelXp;
                var currentPlayerDeviationFromCurrentLevel = _rewardMultiplierInfo.Value.Xp - currentLevelXp;

                // Converting to double avoids integer division. With defaults and XP 1500: (1500 -
                // 1000) / (2000 - 1000) = 0.5.
                return Convert.ToSingle(Convert.ToDouble(currentPlayerDeviationFromCurrentLevel) / Convert.ToDouble(currentLevelRemainingXpToNextLevel));
            }
        }

        public CashmanRewardMultiplier(IDataRouterService dataRouter)
        {
            _dataRouter = dataRouter;
            _dataRouter.Subscribe<IPlayer>(OnPlayerData);
            _dataRouter.Subscribe<IInitData>(OnInitData);
        }

        private void OnPlayerData(IPlayer user)
        {
            // Player data without multiplier info keeps the last known value.
            if (user.RewardMultiplierInfo != null)
            {
                _rewardMultiplierInfo.Value = user.RewardMultiplierInfo;
            }
        }

        private void OnInitData(IInitData data)
        {
            // Replaces the whole table, in the order the settings list it; any default table built
            // before is dropped.
            _levels = new List<CashmanRewardMultiplierLevel>();
            foreach (var xpMultiplier in data.RewardMultiplierSettings.XpMultipliers)
            {
                _levels.Add(new CashmanRewardMultiplierLevel(xpMultiplier.Value, xpMultiplier.XpRequired));
            }
        }

        /// <summary>
        /// Removes both router handlers only when the garbage collector finalizes the instance.
        /// </summary>
        ~CashmanRewardMultiplier()
        {
            _dataRouter.Unsubscribe<IPlayer>(OnPlayerData);
            _dataRouter.Unsubscribe<IInitData>(OnInitData);
        }
    }

    /// <summary>
    /// One entry in the table: the XP threshold and the multiplier it grants.
    /// </summary>
    public class CashmanRewardMultiplierLevel
    {
        public readonly float Multiplier;
        public readonly long Xp;
      
        public CashmanRewardMultiplierLevel(float multiplier, long xp)
        {
            Multiplier = multiplier;
            Xp = xp;
        }
    }
}
