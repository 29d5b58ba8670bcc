/*
 * Keeps loyalty metadata and user progress, which may arrive in either order. Each progress update
 * builds a new LoyaltyProgress snapshot. Each metadata update sorts the levels and re-resolves the
 * current snapshot, so whichever update comes second fills in the level data. Subscribers are
 * notified through one event per kind of update.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Loyalty.Impl
{
    internal class LoyaltyStore : ILoyaltyStoreReader
    {
        private ILoyaltyConfiguration _loyaltyConfiguration;
        private IList<ILoyaltyLevel> _levels;
        private LoyaltyProgress _userLevel;

        public LoyaltyStore()
        {
        }

        public bool IsEnabled { get { return _loyaltyConfiguration.Show; } }
        public ILoyaltyProgress UserLevel { get { return _userLevel; } }
        public IEnumerable<ILoyaltyLevel> Levels { get { return _levels; } }
        public IEnumerable<ILoyaltyBonus> BonusTable { get; private set; }

        public event EventHandler LoyaltyLevelUpdated;
        public event EventHandler LoyaltyMetaDataUpdated;

        public void UpdateLoyaltyLevel(int loyaltyLevelPosition, long loyaltyPoints)
        {
            // The first update never counts as a level-up; later updates do only when the position
            // rises above the previous snapshot's.
            var levelUp = _userLevel != null && _userLevel.LoyaltyLevelPosition < loyaltyLevelPosition;
            _userLevel = new LoyaltyProgress(loyaltyLevelPosition, loyaltyPoints, levelUp);
            // Without metadata yet, LoyaltyLevel and PercentComplete stay at their defaults until
            // UpdateLoyaltyMetaData refreshes this snapshot.
            if (_levels != null)
            {
                _userLevel.RefreshLevelData(_levels);
            }

            if (LoyaltyLevelUpdated != null)
            {
                LoyaltyLevelUpdated(this, EventArgs.Empty);
            }
        }

        public void UpdateLoyaltyMetaData(ILoyaltyConfiguration loyaltyConfiguration, IEnumerable<ILoyaltyLevel> loyaltyLevel, IEnumerable<ILoyaltyBonus> loyaltyBonus)
        {
            _loyaltyConfiguration = loyaltyConfiguration;
            // Copying the levels into a new list keeps the sort from reordering the caller's
            // sequence.
            var levels = new List<ILoyaltyLevel>(loyaltyLevel);
            // Sorting ascending by unlock points makes a level position an index, and position + 1
            // the next threshold, as LoyaltyProgress expects.
            levels.Sort((x, y) => Math.Sign(x.PointsToUnlock - y.PointsToUnlock));
            _levels = levels;
            if (_userLevel != null)
            {
                _userLevel.RefreshLevelData(_levels);
            }
            BonusTable = loyaltyBonus;
            if (LoyaltyMetaDataUpdated != null)
            {
                LoyaltyMetaDataUpdated(this, EventArgs.Empty);
            }
        }
    }
}
