/*
 * Holds one snapshot of a user's loyalty progress. Level index and points are fixed at
 * construction. The resolved level and progress fraction stay unset until RefreshLevelData is
 * given a level list ordered by unlock points.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Loyalty.Impl
{
    internal class LoyaltyProgress : ILoyaltyProgress
    {
        public LoyaltyProgress(int loyaltyLevelPosition, long loyaltyPoints, bool hasLevelledUp = false)
        {
            LoyaltyLevelPosition = loyaltyLevelPosition;
            LoyaltyPoints = loyaltyPoints;
            HasLevelledUp = hasLevelledUp;
        }

        public int LoyaltyLevelPosition { get; private set; }
        public long LoyaltyPoints { get; private set; }
        public ILoyaltyLevel LoyaltyLevel { get; private set; }
        public bool HasLevelledUp { get; private set; }
        public float PercentComplete { get; private set; }

        public void RefreshLevelData(IList<ILoyaltyLevel> levels)
        {
            // A position past the end falls back to the last level; for example, with 3 levels,
            // position 5 resolves to levels[2].
            LoyaltyLevel = LoyaltyLevelPosition < levels.Count ? levels[LoyaltyLevelPosition] : levels[levels.Count - 1];
            PercentComplete = CalculatePercentComplete(levels);
        }

        private float CalculatePercentComplete(IList<ILoyaltyLevel> levels)
        {
            if (LoyaltyLevelPosition < (levels.Count - 1))
            {
                var currentLoyaltyLevel = levels[LoyaltyLevelPosition];
                var nextLoyaltyLevel = levels[LoyaltyLevelPosition + 1];
                // The float cast avoids integer division; for example, with thresholds 100 and 300
                // and 200 points, this gives 100/200 = 0.5.
                return (LoyaltyPoints - currentLoyaltyLevel.PointsToUnlock) / (float)(nextLoyaltyLevel.PointsToUnlock - currentLoyaltyLevel.PointsToUnlock);
            }
            // At the last level, or beyond it, progress is reported as complete.
            return 1f;
        }
    }
}
