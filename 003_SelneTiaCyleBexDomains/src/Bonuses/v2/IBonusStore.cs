/*
 * Declares split read and write access to a bonus store. Readers look bonuses up by their runtime
 * type or by BonusType, check their state and listen for BonusDataUpdated. Writers merge or
 * replace bonuses, patch vault values and set the configuration.
 */
namespace SelneTia.CyleBex.Domains.Bonuses.v2
{
    using System;
    using System.Collections.Generic;
    using DataContracts;

    public interface IBonusStoreReader
    {
        TBonus GetBonusWithType<TBonus>() where TBonus : class, IBonus;
        
        IBonus GetBonus(BonusType type);

        IEnumerable<TBonus> EnumerateBonusWithType<TBonus>() where TBonus : class, IBonus;

        TBonus GetClaimedBonusWithType<TBonus>() where TBonus : class, IBonus;

        bool HasBonusOfType<TBonus>() where TBonus : class, IBonus;

        /// <summary>
        /// TBonus must also be IScheduledBonus, so an implementation can ask the found bonus
        /// whether it is ready.
        /// </summary>
        bool IsBonusReady<TBonus>() where TBonus : class, IScheduledBonus, IBonus;

        bool IsBonusClaimed<TBonus>() where TBonus : class, IBonus;

        event Action BonusDataUpdated;

        IBonusConfiguration Configuration { get; }
    }

    public interface IBonusStoreWriter : IBonusStoreReader
    {
        void UpdateStore(IEnumerable<IBonus> bonuses);

        void UpdateStore(IEnumerable<IVaultInstance> vaultInstances);

        void PopulateStore(IEnumerable<IBonus> bonuses);

        void Init(IBonusConfiguration configuration);
    }
}
