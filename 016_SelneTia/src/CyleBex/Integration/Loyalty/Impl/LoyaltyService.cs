using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Loyalty;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.Loyalty.Impl
{
    /// <summary>
    /// Routes player and init pushes from the router into the LoyaltyManager.
    /// </summary>
    internal class LoyaltyService : ILoyaltyService
    {
        private LoyaltyManager _loyaltyManager;

        public LoyaltyService(IDataRouterService router)
        {
            _loyaltyManager = new LoyaltyManager();

            router.Subscribe<IPlayer>(OnPlayerData);
            router.Subscribe<IInitData>(OnInitData);
        }

        public ILoyaltyStoreReader LoyaltyStoreReader { get { return _loyaltyManager.LoyaltyStoreReader; } }

        public void OnPlayerData(IPlayer playerData)
        {
            _loyaltyManager.UpdateLoyaltyLevel(playerData);
        }

        public void OnInitData(IInitData initData)
        {
            // Level metadata arrives with init data, while levels come with player data.
            _loyaltyManager.UpdateLoyaltyMetaData(initData.Settings.Loyalty, initData.LoyaltyLevels, initData.LoyaltyBonusTable);
        }
    }
}
