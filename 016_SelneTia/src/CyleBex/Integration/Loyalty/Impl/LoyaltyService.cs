/*
 * Passes the router's player and init messages to a LoyaltyManager and exposes its reader and
 * writer. The router-only constructor subscribes the two handlers. The five-argument one chains to
 * it, then replaces the manager, sets the store and restores a player's saved level whenever the
 * user changes. Each player message updates the level and, when there is a store, saves level
 * position and points under keys that end in the game account id.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Loyalty;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.User;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.Loyalty.Impl
{
    internal class LoyaltyService : ILoyaltyService
    {
        private LoyaltyManager _loyaltyManager;

        public LoyaltyService(IDataRouterService router)
        {
            // This default manager is replaced by the five-argument constructor. The handlers
            // subscribed below read the field when they run, so they use the replacement.
            _loyaltyManager = new LoyaltyManager();

            router.Subscribe<IPlayer>(OnPlayerData);
            router.Subscribe<IInitData>(OnInitData);
        }

        /// <summary>
        /// Keys combine these prefixes with the game account id, for example "points_" + "42" gives
        /// "points_42".
        /// </summary>
        private const string LevelPositionKey = "level_position_";
        private const string PointsKey = "points_";
        /// <summary>
        /// Null in the router-only form, so both restoring and saving are skipped.
        /// </summary>
        private IPersistentStore _store;

        /// <summary>
        /// The context's service runs on the model it is given and keeps each player's last level
        /// in the store, so the first player data of a session is compared with the level the
        /// player had before. Loyalty makes no server calls, so atlas may be null.
        /// </summary>
        public LoyaltyService(LoyaltyManager model, IAtlasService atlas, IDataRouterService router, IPersistentStore store, IUserService user)
            : this(router)
        {
            _loyaltyManager = model;
            _store = store;
            user.UserChanged += RestoreLevel;
        }

        private void RestoreLevel(IPlayer player)
        {
            long position;
            long points;
            // A level is restored only when both values are stored. If only one of them was saved,
            // nothing changes.
            if (player == null || _store == null
                || !_store.Numbers.TryGetValue(LevelPositionKey + player.GameAccountId, out position)
                || !_store.Numbers.TryGetValue(PointsKey + player.GameAccountId, out points))
            {
                return;
            }
            // The position is stored as a long and cast back to int here.
            _loyaltyManager.UpdateLoyaltyLevel((int) position, points);
        }

        private void SaveLevel(IPlayer player)
        {
            // Nothing is saved without an account id, because the key would not identify a player.
            if (_store == null || string.IsNullOrEmpty(player.GameAccountId))
            {
                return;
            }
            _store.Numbers[LevelPositionKey + player.GameAccountId] = player.LoyaltyLevelPosition;
            _store.Numbers[PointsKey + player.GameAccountId] = player.LoyaltyPoints;
            // Commit runs after both writes, so the pair is written together.
            _store.Commit();
        }

        public ILoyaltyStoreReader LoyaltyStoreReader { get { return _loyaltyManager.LoyaltyStoreReader; } }

        /// <summary>
        /// The manager itself serves as the writer.
        /// </summary>
        public ILoyaltyStoreWriter LoyaltyStoreWriter { get { return _loyaltyManager; } }

        public void OnPlayerData(IPlayer playerData)
        {
            // The manager is updated first, and the saved values come from the incoming player
            // data.
            _loyaltyManager.UpdateLoyaltyLevel(playerData);
            SaveLevel(playerData);
        }

        public void OnInitData(IInitData initData)
        {
            // Loyalty settings, level list and bonus table are taken together from the init data.
            _loyaltyManager.UpdateLoyaltyMetaData(initData.Settings.Loyalty, initData.LoyaltyLevels, initData.LoyaltyBonusTable);
        }
    }
}
