/*
 * Read-only loyalty state: whether it is shown, current user progress, level and bonus lists, and
 * events raised after progress or metadata changes.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Loyalty
{
    public interface ILoyaltyStoreReader
    {
        bool IsEnabled { get; }
        ILoyaltyProgress UserLevel { get; }
        IEnumerable<ILoyaltyLevel> Levels { get; }
        IEnumerable<ILoyaltyBonus> BonusTable { get; }
        event EventHandler LoyaltyLevelUpdated;
        event EventHandler LoyaltyMetaDataUpdated;
    }
}
