/*
 * Public entry point that owns one LoyaltyStore. It forwards player progress and metadata updates
 * to the store and hands callers only its read-only interface.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Domain.Loyalty.Impl;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Loyalty
{
    public class LoyaltyManager
    {
        private LoyaltyStore _loyaltyStore;

        public LoyaltyManager()
        {
            _loyaltyStore = new LoyaltyStore();
        }

        public ILoyaltyStoreReader LoyaltyStoreReader { get { return _loyaltyStore; } }

        public void UpdateLoyaltyLevel(IPlayer player)
        {
            // Each call replaces the stored progress snapshot. Level-up is judged against the
            // position from the previous call.
            _loyaltyStore.UpdateLoyaltyLevel(player.LoyaltyLevelPosition, player.LoyaltyPoints);
        }

        public void UpdateLoyaltyMetaData(ILoyaltyConfiguration loyaltyConfiguration,
            IEnumerable<ILoyaltyLevel> loyaltyLevel, IEnumerable<ILoyaltyBonus> loyaltyBonus)
        {
            _loyaltyStore.UpdateLoyaltyMetaData(loyaltyConfiguration, loyaltyLevel, loyaltyBonus);
        }
    }
}
