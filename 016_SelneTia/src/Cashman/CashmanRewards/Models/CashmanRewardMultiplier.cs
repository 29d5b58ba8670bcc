/*
 * Tracks the player's reward multiplier and the XP thresholds that unlock each multiplier step.
 * Player info and level settings arrive as separate router messages, and the properties combine
 * them when read. The level table starts as a built-in list and is replaced when init data
 * arrives. Every level query walks the list in order and compares the player's XP with each
 * level's Xp, so the list must be sorted by rising Xp.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Utilities.DataRouting;
using SelneTia.CyleBex.Core.Promises;
using System;

namespace SelneTia.Cashman.CashmanRewards.Models
{
    public class CashmanRewardMultiplier
    {
        private readonly IDataRouter _dataRouter;
        private List<CashmanRewardMultiplierLevel> _levels;
        private readonly MutableBindableProperty<IRewardMultiplierInfo> _rewardMultiplierInfo = new MutableBindableProperty<IRewardMultiplierInfo>();

        public CashmanRewardMultiplier(IDataRouter dataRouter)
        {
            _dataRouter = dataRouter;
            // Both subscriptions start in the constructor, so updates are tracked from the moment
            // the object exists.
            _dataRouter.Subscribe<IPlayer>(OnPlayerData);
            _dataRouter.Subscribe<IInitData>(OnInitData);
        }

        private void OnPlayerData(IPlayer user)
        {
            // A player update with no multiplier info keeps the last known value in place of
            // clearing it.
            if (user.RewardMultiplierInfo != null)
                _rewardMultiplierInfo.Value = user.RewardMultiplierInfo;
        }

        public BindableProperty<IRewardMultiplierInfo> RewardMultiplierInfo
        {
            get { return _rewardMultiplierInfo; }
        }

        public List<CashmanRewardMultiplierLevel> Levels
        {
            get
            {
                // The built-in table is only created lazily when no init data has replaced _levels
                // yet.
                if (_levels == null)
                    _levels = new List<CashmanRewardMultiplierLevel> {
                        new CashmanRewardMultiplierLevel(1f, 0L),
                        new CashmanRewardMultiplierLevel(1.5f, 1000L),
                        new CashmanRewardMultiplierLevel(2f, 2000L),
                        new CashmanRewardMultiplierLevel(3f, 3000L),
                        new CashmanRewardMultiplierLevel(5f, 10000L)
                    };
                return _levels;
            }
        }

        /// <summary>
        /// Levels are read in list order and must be sorted by rising Xp; the built-in table applies
        /// until init data arrives. With Xp 2500 and the built-in table
        /// this yields x1, x1.5, x2.
        /// </summary>
        public List<CashmanRewardMultiplierLevel> MultiplierLevelsAchieved
        {
            get
            {
                List<CashmanRewardMultiplierLevel> multiplierLevelsAchieved = new List<CashmanRewardMultiplierLevel>();
                foreach (CashmanRewardMultiplierLevel multiplierLevel in Levels)
                {
                    if (_rewardMultiplierInfo.Value.Xp >= multiplierLevel.Xp)
                        multiplierLevelsAchieved.Add(multiplierLevel);
                }
                // When the XP is below every threshold, the first level is still returned so the
                // list is never empty.
                if (multiplierLevelsAchieved.Count == 0)
                    multiplierLevelsAchieved.Add(Levels[0]);
                return multiplierLevelsAchieved;
            }
        }

        /// <summary>
        /// Keeps the last level whose Xp is reached. With XP 2500 and the built-in table this is x2
        /// (2000). It is null only when no threshold is reached.
        /// </summary>
        public CashmanRewardMultiplierLevel CurrentLevel
        {
            get
            {
                CashmanRewardMultiplierLevel result = null;
                foreach(CashmanRewardMultiplierLevel multiplierLevel in Levels)
                {
                    if(_rewardMultiplierInfo.Value.Xp >= multiplierLevel.Xp)
                        result = multiplierLevel;
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the first threshold above the player's XP, or null at the top level. With XP
        /// 2500 that is x3 (3000).
        /// </summary>
        public CashmanRewardMultiplierLevel NextLevel
        {
            get
            {
                foreach(CashmanRewardMultiplierLevel multiplierLevel in Levels)
                {
                    if (_rewardMultiplierInfo.Value.Xp < multiplierLevel.Xp)
                        return multiplierLevel;
                }
                return null;
            }
        }

        /// <summary>
        /// Fraction of the way from the current threshold to the next one. With XP 2500: (2500 -
        /// 2000) / (3000 - 2000) = 0.5.
        /// </summary>
        public float CurrentLevelProgress
        {
            get
            {
                CashmanRewardMultiplierLevel current = CurrentLevel;
                CashmanRewardMultiplierLevel next = NextLevel;
                // At or past the highest threshold there is no next level, so progress is reported
                // as full.
                if(next == null)
                    return 1f;
                // With no current level the span is measured from 0 XP.
                long currentXp = current != null ? current.Xp : 0L;
                return Convert.ToSingle((Convert.ToDouble(_rewardMultiplierInfo.Value.Xp - currentXp) / Convert.ToDouble(next.Xp - currentXp)));
            }
        }

        private void OnInitData(IInitData data)
        {
            // Replaces the whole table in the order the settings list it, and it is not sorted
            // here.
            _levels = new List<CashmanRewardMultiplierLevel>();
            foreach (IXpMultiplier multiplier in data.RewardMultiplierSettings.XpMultipliers)
                _levels.Add(new CashmanRewardMultiplierLevel(multiplier.Value, multiplier.XpRequired));
        }
    }

    /// <summary>
    /// One step of the multiplier table: the factor and the XP needed to reach it.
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
