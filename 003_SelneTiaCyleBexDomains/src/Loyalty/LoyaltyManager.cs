using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Loyalty.Impl;

namespace SelneTia.CyleBex.Domains.Loyalty
{
    public class LoyaltyManager : ILoyaltyStoreWriter, ILoyaltyStoreReader
    {
        LoyaltyStore _loyaltyStore;

        public ILoyaltyStoreReader LoyaltyStoreReader => _loyaltyStore;

        /// <summary>
        ///  Extra care is required when using the LoyaltyManager. Generally, only Voyager should be
        ///  interacting directly with CyleBex.Domains. To improve testability, we will require
        ///  adding CyleBex.Interface to a project which utilizes the data interface as well.
        /// </summary>
        /// <remarks>
        /// The reader is exposed here to allow Voyager to bind to the data models from within Voyager-
        /// specific code.
        /// </remarks>
        public LoyaltyManager()
        {
            _loyaltyStore = new LoyaltyStore();
        }

        /// <summary>
        /// Updates the user's loyalty level from information found in the player record. Loyalty bonuses
        /// will be populated as well.
        /// </summary>
        /// <param name="player">
        /// The Player record received from a GetPlayerInformation response.
        /// </param>
        public void UpdateLoyaltyLevel(IPlayer player)
        {
            UpdateLoyaltyLevel(player.LoyaltyLevelPosition, player.LoyaltyPoints);
        }

        /// <summary>
        /// Updates the user's loyalty level from information found in the player record. This is a
        /// lower-level implementation which also requires updates to loyalty bonuses.. Loyalty bonuses
        /// will be populated based on current Meta Data.
        /// </summary>
        /// <param name="loyaltyLevelPosition">
        /// Position of the loyalty level object.
        /// </param>
        /// <param name="loyaltyPoints">
        /// The number of loyalty points the user has.
        /// </param>
        public void UpdateLoyaltyLevel(int loyaltyLevelPosition, long loyaltyPoints)
        {
            // Negative input is dropped silently. The store is not touched and no event fires.
            if (loyaltyLevelPosition < 0 || loyaltyPoints < 0) return;

            _loyaltyStore.UpdateLoyaltyLevel(loyaltyLevelPosition, loyaltyPoints);
        }

        /// <summary>
        /// Updates the loyalty structures from meta data pulled from LoyaltyDB.
        /// This method also triggers enrichment of the loyalty bonuses.
        /// </summary>
        public void UpdateLoyaltyMetaData(ILoyaltyConfiguration loyaltyConfiguration,
            IEnumerable<ILoyaltyLevel> loyaltyLevel, IEnumerable<ILoyaltyBonus> loyaltyBonus)
        {
            _loyaltyStore.UpdateLoyaltyMetaData(loyaltyConfiguration, loyaltyLevel, loyaltyBonus);
        }

        public bool IsEnabled => _loyaltyStore.IsEnabled;
        public ILoyaltyProgress UserLevel => _loyaltyStore.UserLevel;
        public IEnumerable<ILoyaltyLevel> Levels => _loyaltyStore.Levels;
        public IEnumerable<ILoyaltyBonus> BonusTable => _loyaltyStore.BonusTable;
        public event Action<ILoyaltyProgress> LoyaltyLevelUpdated
        {
            add { _loyaltyStore.LoyaltyLevelUpdated += value; }
            remove { _loyaltyStore.LoyaltyLevelUpdated -= value; }
        }
        public event Action LoyaltyMetaDataUpdated
        {
            add { _loyaltyStore.LoyaltyMetaDataUpdated += value; }
            remove { _loyaltyStore.LoyaltyMetaDataUpdated -= value; }
        }
    }
    namespace Impl
    {
        class LoyaltyProgress : ILoyaltyProgress
        {
            public int LoyaltyLevelPosition { get; }
            public long LoyaltyPoints { get; }
            public ILoyaltyLevel LoyaltyLevel { get; private set; }
            public bool HasLevelledUp { get; }
            public bool HasLevelledDown { get; }
            public float PercentComplete { get; private set; }

            public LoyaltyProgress(int loyaltyLevelPosition, long loyaltyPoints,
                bool hasLevelledUp = false, bool hasLevelledDown = false)
            {
                LoyaltyLevelPosition = loyaltyLevelPosition;
                LoyaltyPoints = loyaltyPoints;
                HasLevelledUp = hasLevelledUp;
                HasLevelledDown = hasLevelledDown;
            }

            /// <summary>
            /// Updates the Loyalty Level and Percent Complete based on the provided levels.
            /// </summary>
            public void RefreshLevelData(IList<ILoyaltyLevel> levels)
            {
                // A position past the end is clamped to the last, highest level. An empty list
                // would throw, which is why callers check Any() first.
                LoyaltyLevel = LoyaltyLevelPosition < levels.Count
                    ? levels[LoyaltyLevelPosition] : levels[levels.Count - 1];
                PercentComplete = CalculatePercentComplete(levels);
            }

            /// <summary>
            /// Calculates the progress percentage based on loyalty points earned relative to points
            /// requirement to get to the next level.
            /// </summary>
            private float CalculatePercentComplete(IList<ILoyaltyLevel> levels)
            {
                // This needs a following level to measure against. At the top level, or past it,
                // progress is reported as complete.
                if (LoyaltyLevelPosition < levels.Count - 1)
                {
                    var current = levels[LoyaltyLevelPosition];
                    var next = levels[LoyaltyLevelPosition + 1];
                    // For example, with 150 points, current at 100 and next at 300, the result is
                    // 50/200 = 0.25. The value is not clamped, so points below the current
                    // threshold give a negative result.
                    return (float)(LoyaltyPoints - current.PointsToUnlock) /
                        (float)(next.PointsToUnlock - current.PointsToUnlock);
                }

                return 1.0f;
            }

        }

        class LoyaltyStore : ILoyaltyStoreReader
        {
            ILoyaltyConfiguration _loyaltyConfiguration;
            IList<ILoyaltyLevel> _levels = null;
            LoyaltyProgress _userLevel = null;

            public bool IsEnabled => _loyaltyConfiguration != null && _loyaltyConfiguration.Show;
            public ILoyaltyProgress UserLevel => _userLevel;
            public IEnumerable<ILoyaltyLevel> Levels => _levels;
            public IEnumerable<ILoyaltyBonus> BonusTable { get; private set; }

            public event Action<ILoyaltyProgress> LoyaltyLevelUpdated;
            public event Action LoyaltyMetaDataUpdated;

            public void UpdateLoyaltyLevel(int loyaltyLevelPosition, long loyaltyPoints)
            {
                // A lifted comparison against a null _userLevel yields false, so the first update
                // never reports a level change.
                var newLevel = _userLevel?.LoyaltyLevelPosition < loyaltyLevelPosition;
                var droppedLevel = _userLevel?.LoyaltyLevelPosition > loyaltyLevelPosition;
                // A new immutable progress object is built on each update rather than mutating the
                // old one. Level data is only filled in once levels are known.
                _userLevel = new LoyaltyProgress(loyaltyLevelPosition, loyaltyPoints,
                    newLevel, droppedLevel);
                if (_levels != null && _levels.Any())
                {
                    _userLevel.RefreshLevelData(_levels);
                }

                LoyaltyLevelUpdated?.Invoke(_userLevel);
            }

            public void UpdateLoyaltyMetaData(ILoyaltyConfiguration loyaltyConfiguration,
                IEnumerable<ILoyaltyLevel> loyaltyLevel, IEnumerable<ILoyaltyBonus> loyaltyBonus)
            {
                _loyaltyConfiguration = loyaltyConfiguration;
                // This throws if loyaltyLevel is null. An empty sequence keeps the previous levels
                // and bonus table but still replaces the configuration.
                var levels = new List<ILoyaltyLevel>(loyaltyLevel);
                if (levels.Any())
                {
                    // Levels are ordered by PointsToUnlock, so a level position indexes into this
                    // ascending order. Math.Sign keeps the long difference from being truncated
                    // into the int result.
                    levels.Sort((x, y) => Math.Sign(x.PointsToUnlock - y.PointsToUnlock));
                    _levels = levels;
                    // Existing progress is refreshed so that its level and percentage follow the
                    // new thresholds.
                    _userLevel?.RefreshLevelData(_levels);
                    BonusTable = SortTable(loyaltyBonus, levels);
                }

                // This fires even when no levels were supplied.
                LoyaltyMetaDataUpdated?.Invoke();
            }

            /// <summary>
            /// Bonuses are displayed right to left, hence cells should be in loyalty level order.
            /// This method ensures that all tiles have an order corresponding to the loyalty level.
            /// </summary>
            private static IEnumerable<ILoyaltyBonus> SortTable(
                IEnumerable<ILoyaltyBonus> bonusTable,
                IEnumerable<ILoyaltyLevel> levels)
            {
                // Level ids are taken in threshold order, which gives the column order for every
                // bonus row.
                var order = levels.Select(arg => arg.Id).ToArray();

                var enrichedBonusTable = new List<ILoyaltyBonus>();
                foreach (var bonus in bonusTable)
                {
                    enrichedBonusTable.Add(new LoyaltyBonus()
                    {
                        BonusId = bonus.BonusId,
                        BonusName = bonus.BonusName,
                        Cells = SortCells(bonus.Cells, order)
                    });
                }

                return enrichedBonusTable;
            }

            private static IEnumerable<ILoyaltyBonusCell> SortCells(
                IEnumerable<ILoyaltyBonusCell> cells,
                IEnumerable<int> order)
            {
                // Every level gets a slot, which is null when the bonus has no cell for it.
                // Duplicate level ids would throw here.
                var dictCells = order.ToDictionary(arg => arg, arg => default(ILoyaltyBonusCell));
                // A cell whose level id is not among the levels is added as an extra entry. A
                // later cell for the same level overwrites the earlier one.
                foreach (var cell in cells) dictCells[cell.LoyaltyLevelId] = cell;
                // This relies on Dictionary enumerating in insertion order, which holds only while
                // nothing has been removed.
                return dictCells.Values.ToList();
            }

            class LoyaltyBonus : ILoyaltyBonus
            {
                public string BonusId { get; set; }
                public string BonusName { get; set; }
                public IEnumerable<ILoyaltyBonusCell> Cells { get; set; }
            }
        }
    }
}
