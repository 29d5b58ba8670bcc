/*
 * Owns one BonusStore and exposes it read-only through StoreReader, while sending all writes to
 * it. PopulateStore replaces the whole set. UpdateStore with bonuses merges by type. UpdateStore
 * with vault instances only refreshes vault prize values the store already holds.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Bonuses.Impl;

namespace SelneTia.CyleBex.Domain.Bonuses
{
    public class BonusManager
    {
        private readonly BonusStore _bonusStore = new BonusStore();

        public IBonusStoreReader StoreReader
        {
            get { return _bonusStore; }
        }

        public void UpdateStore(IEnumerable<IBaseBonus> bonuses)
        {
            _bonusStore.Update(bonuses);
        }

        public void UpdateStore(IEnumerable<IVaultInstance> vaultInstances)
        {
            _bonusStore.Update(vaultInstances);
        }

        public void PopulateStore(IEnumerable<IBaseBonus> bonuses)
        {
            _bonusStore.Populate(bonuses);
        }
    }
}
