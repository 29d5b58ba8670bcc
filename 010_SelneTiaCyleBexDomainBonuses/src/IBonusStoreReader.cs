/*
 * Read-only queries over stored bonuses: lookup by implemented type or by BonusType, claim and
 * readiness checks, and a change event.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses
{
    public interface IBonusStoreReader
    {
        TBonus GetBonusWithType<TBonus>() where TBonus : class, IBaseBonus;

        IEnumerable<TBonus> EnumerateBonusWithType<TBonus>() where TBonus : class, IBaseBonus;

        TBonus GetClaimedBonusWithType<TBonus>() where TBonus : class, IBaseBonus;

        bool HasBonusOfType<TBonus>() where TBonus : class, IBaseBonus;

        bool IsBonusReady<TBonus>() where TBonus : class, IScheduledBonus, IBaseBonus;

        bool IsBonusClaimed<TBonus>() where TBonus : class, IBaseBonus;

        /// <summary>
        /// In the store shown, this is raised after each merge of bonus lists and not after vault
        /// value refreshes.
        /// </summary>
        event EventHandler BonusDataUpdated;

        IBaseBonus GetBonus(BonusType type);
    }
}
