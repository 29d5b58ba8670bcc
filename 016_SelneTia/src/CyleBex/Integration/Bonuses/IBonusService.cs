/*
 * Bonus contract. CollectBonus takes one to three bonus types as generic arguments, each a class
 * implementing IBaseBonus. RefreshBonuses returns a promise of bonus status. BonusStoreReader
 * exposes the stored bonuses for reading.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Bonuses;

namespace SelneTia.CyleBex.Integration.Bonuses
{
    public interface IBonusService
    {
        [Obsolete("Phasing out: Subscribe on data router for ILevelUpBonusNotification")]
        event EventHandler<LevelUpBonusEventArgs> LevelUpBonusReceived;
        IBonusStoreReader BonusStoreReader { get; }

        IPromise<IBonusesCollectedData> CollectBonus<T>() where T : class, IBaseBonus;
        IPromise<IBonusesCollectedData> CollectBonus<T, U>() where T : class, IBaseBonus where U : class, IBaseBonus;
        IPromise<IBonusesCollectedData> CollectBonus<T, U, V>() where T : class, IBaseBonus where U : class, IBaseBonus where V : class, IBaseBonus;
        /// <summary>
        /// filter defaults to null, so RefreshBonuses() can be called without one.
        /// </summary>
        IPromise<IBonusesStatus> RefreshBonuses(IEnumerable<BonusType> filter = null);
    }
}
