/*
 * Collects and refreshes bonuses. The generic CollectBonus overloads take one to three bonus
 * classes as type arguments, and CollectBonuses takes a list of bonus types. RefreshBonuses
 * reloads status, optionally filtered, and the store reader exposes current bonus data.
 */
namespace SelneTia.CyleBex.Integration.Bonuses.v2
{
    using System.Collections.Generic;
    using Core.Promises;
    using DataContracts;
    using SelneTia.CyleBex.Domains.Bonuses.v2;

    public interface IBonusService
    {
        IBonusStoreReader BonusStoreReader { get; }
        IPromise<IBonusesCollectedData> CollectBonus<T>() where T : class, IBonus;
        IPromise<IBonusesCollectedData> CollectBonus<T, U>() where T : class, IBonus where U : class, IBonus;
        IPromise<IBonusesCollectedData> CollectBonus<T, U, V>() where T : class, IBonus where U : class, IBonus where V : class, IBonus;
        IPromise<IBonusesStatus> RefreshBonuses(IEnumerable<BonusType> filter = null);
        IPromise<IBonusesCollectedData> CollectBonuses(IEnumerable<BonusType> bonusTypes);
    }
}
