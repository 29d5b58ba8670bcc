/*
 * Exposes one private BonusStore through the bonus writer and reader interfaces, forwarding every
 * call to it unchanged. Writes arrive through UpdateStore, PopulateStore and Init, and reads
 * through Configuration and the typed lookup and status checks. The BonusDataUpdated accessors
 * attach handlers straight onto the store's event, so the store raises it itself.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Bonuses.v2.Impl;

namespace SelneTia.CyleBex.Domains.Bonuses.v2
{
    public class BonusManager : IBonusStoreWriter, IBonusStoreReader
    {
        /// <summary>
        /// Created with the manager and never replaced, so readers and writers of the same manager
        /// always see the same data.
        /// </summary>
        private readonly BonusStore _bonusStore = new BonusStore();

        public void UpdateStore(IEnumerable<IBonus> bonuses)
        {
            _bonusStore.Update(bonuses);
        }

        public void UpdateStore(IEnumerable<IVaultInstance> vaultInstances)
        {
            _bonusStore.Update(vaultInstances);
        }

        public void PopulateStore(IEnumerable<IBonus> bonuses)
        {
            _bonusStore.Populate(bonuses);
        }

        public void Init(IBonusConfiguration configuration)
        {
            _bonusStore.Init(configuration);
        }

        public IBonusConfiguration Configuration
        {
            get { return _bonusStore.Configuration; }
        }

        public TBonus GetBonusWithType<TBonus>() where TBonus: class, IBonus
        {
            return _bonusStore.GetBonusWithType<TBonus>();
        }

        public IBonus GetBonus(BonusType type)
        {
            return _bonusStore.GetBonus(type);
        }

        public IEnumerable<TBonus> EnumerateBonusWithType<TBonus>() where TBonus : class, IBonus
        {
            return _bonusStore.EnumerateBonusWithType<TBonus>();
        }

        public TBonus GetClaimedBonusWithType<TBonus>() where TBonus : class, IBonus
        {
            return _bonusStore.GetClaimedBonusWithType<TBonus>();
        }

        public bool HasBonusOfType<TBonus>() where TBonus : class, IBonus
        {
            return _bonusStore.HasBonusOfType<TBonus>();
        }

        /// <summary>
        /// The extra IScheduledBonus constraint limits readiness checks to bonus types that carry a
        /// schedule.
        /// </summary>
        public bool IsBonusReady<TBonus>() where TBonus : class, IScheduledBonus, IBonus
        {
            return _bonusStore.IsBonusReady<TBonus>();
        }

        public bool IsBonusClaimed<TBonus>() where TBonus : class, IBonus
        {
            return _bonusStore.IsBonusClaimed<TBonus>();
        }

        public event Action BonusDataUpdated
        {
            // Handlers are held by the store, not here, so removal must pass the same delegate
            // that was added.
            add { _bonusStore.BonusDataUpdated += value; }
            remove { _bonusStore.BonusDataUpdated -= value; }
        }
    }
}
