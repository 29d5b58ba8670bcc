/*
 * Contract for the player's loyalty status: points, percent progress to the next level, the
 * previous, current and next levels with their positions, min and max level flags, cashback
 * availability and achievement, and the bonus table. A pending level-up flag is reset through
 * ClearPendingLevelUp, and LevelById finds a level by its id.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Loyalty
{
    public interface ILoyaltyModel : IModel
    {
        IEnumerable<ILoyaltyBonus> BonusTable { get; }

        bool IsEnabled { get; }
        bool IsPendingLevelUp { get; }
        float PercentToNextLevel { get; }
        long CurrentPoints { get; }
        ILoyaltyLevel PreviousLevel { get; }
        ILoyaltyLevel CurrentLevel { get; }
        ILoyaltyLevel NextLevel { get; }
        int PreviousLevelPosition { get; }
        int CurrentLevelPosition { get; }
        int NextLevelPosition { get; }

        bool IsMaxLevel { get; }
        bool IsMinLevel { get; }
        bool IsCashbackAvailable { get; }
        bool IsCashbackAchieved { get; }

        IEnumerable<ILoyaltyLevel> Levels { get;  }
        void ClearPendingLevelUp();

        ILoyaltyLevel LevelById(int loyaltyLevelId);
    }
}
