/*
 * Keeps the game catalogue built from each IGamesConfiguration message delivered through
 * CoreTechContext.Router, which Initialize subscribes to and Dispose unsubscribes from. Every
 * message first clears all stored data. It then keeps only games that have coin denominations and
 * an internal name, and builds categories whose tiles are matched against those games. Finally it
 * indexes game tiles by tile id and CRM tiles by CRM id. Lookups, current-category selection and
 * per-game unlock state all read these collections, and unlock state is lost whenever a new
 * configuration arrives or Reset runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Game.Data.Impl;

namespace SelneTia.Framework.Mvp.Models.Game.Impl
{
    public class GameModel : Model, IGameModel
    {
        /// <summary>
        /// Set by ChangeCurrentCategory; holds null when the requested category was not found.
        /// </summary>
        private readonly MutableBindableProperty<ICategory> _currentCategory = new MutableBindableProperty<ICategory>();

        private readonly List<IGameConfiguration> _games = new List<IGameConfiguration>();
        private readonly List<ICategory> _categories = new List<ICategory>();

        private readonly Dictionary<int, IGameTile> _gameTiles = new Dictionary<int, IGameTile>();
        private readonly Dictionary<string, ICrmTileConfiguration> _crmTiles = new Dictionary<string, ICrmTileConfiguration>();

        /// <summary>
        /// Starts with an empty handler, so raising the event works even with no subscribers.
        /// </summary>
        private Action<IGameConfiguration> _gameUnlocked = delegate(IGameConfiguration a) { };
        public event Action<IGameConfiguration> GameUnlocked
        {
            add { _gameUnlocked += value; }
            remove { _gameUnlocked -= value; }
        }

        /// <summary>
        /// Keyed by GameId, so unlocking the same game twice keeps one entry.
        /// </summary>
        private readonly Dictionary<int, IGameConfiguration> _unlockedGames = new Dictionary<int, IGameConfiguration>();


        public BindableProperty<ICategory> CurrentCategory
        {
            get { return _currentCategory; }
        }

        /// <summary>
        /// Needs a current category to be set; while Value is null, reading this property fails.
        /// </summary>
        public IEnumerable<ITileConfiguration> CurrentCategoryTiles
        {
            get { return _currentCategory.Value.Tiles; }
        }



        public IEnumerable<IGameConfiguration> Games
        {
            get { return _games; }
        }
        public IEnumerable<ICategory> Categories
        {
            get { return _categories; }
        }
        public IEnumerable<IGameTile> GameTiles
        {
            get { return _gameTiles.Values; }
        }

        private void ResetData()
        {
            _games.Clear();
            _categories.Clear();
            _gameTiles.Clear();
			_crmTiles.Clear();
            _unlockedGames.Clear();
        }

        protected override void Initialize()
        {
            CoreTechContext.Router.Subscribe<IGamesConfiguration>(OnGamesConfigurationData);
        }

        public override void Reset()
        {
            ResetData();
        }

        protected override void Dispose()
        {
            CoreTechContext.Router.Unsubscribe<IGamesConfiguration>(OnGamesConfigurationData);
            ResetData();
        }

        /// <summary>
        /// Order matters: games must be in _games before categories are built, because tiles look
        /// up their game there. The tile indexes are filled from the built categories, so tiles
        /// dropped as invalid are never indexed.
        /// </summary>
        protected virtual void OnGamesConfigurationData(IGamesConfiguration data)
        {
			ResetData();

            _games.AddRange(ParseGames(data.Games.Values));
            _categories.AddRange(DecorateCategories(data.GameCategories, _games));
			AddCrmTilesInCategories(_categories, _crmTiles);
            AddGameTilesInCategories(_categories, _gameTiles);
        }

        /// <summary>
        /// Indexer assignment lets a later tile with the same CrmTileId replace an earlier one. A
        /// tile listed in several categories is stored once.
        /// </summary>
        private static void AddCrmTilesInCategories(IEnumerable<ICategory> categories, IDictionary<string, ICrmTileConfiguration> crmTiles)
        {
            foreach (var crmTile in categories.SelectMany(category => category.Tiles).OfType<ICrmTileConfiguration>())
            {
                crmTiles[crmTile.CrmTileId] = crmTile;
            }
        }

        /// <summary>
        /// Same as the CRM index: on a duplicate TileId, the last tile met in category order wins.
        /// </summary>
        private static void AddGameTilesInCategories(IEnumerable<ICategory> categories, IDictionary<int, IGameTile> gameTiles)
        {
            foreach (var gameTile in categories.SelectMany(category => category.Tiles).OfType<IGameTile>())
            {
                gameTiles[gameTile.TileId] = gameTile;
            }
        }



        private static IEnumerable<IGameConfiguration> ParseGames(IEnumerable<IGameConfiguration> data)
        {
            return data.Where(IsValidGameConfiguration);
        }

        /// <summary>
        /// For example, a game whose CoinDenominations is an empty list is rejected and never
        /// appears in Games or in any tile.
        /// </summary>
        private static bool IsValidGameConfiguration(IGameConfiguration game)
        {
            return game != null &&
                game.CoinDenominations != null &&
                game.CoinDenominations.Any() &&
                !string.IsNullOrEmpty(game.InternalName);
        }

        private IEnumerable<ICategory> DecorateCategories(IDictionary<GameCategory, IEnumerable<ITileConfiguration>> data, IEnumerable<IGameConfiguration> games)
        {
            // Builds one category per dictionary key. The result is a deferred query that AddRange
            // enumerates straight away.
            return data.Keys.Select(categoryName => DecorateCategory(categoryName, data[categoryName], games));
        }

        private ICategory DecorateCategory(GameCategory name, IEnumerable<ITileConfiguration> data, IEnumerable<IGameConfiguration> games)
        {
            var category = new Category {Name = name, Tiles = DecorateTiles(data, games)};
            return category;
        }

        private IEnumerable<ITileConfiguration> DecorateTiles(IEnumerable<ITileConfiguration> data, IEnumerable<IGameConfiguration> games)
        {
            // DecorateGameTile returns null for invalid tiles, and this filter removes them. The
            // query is deferred, so tiles are built when it is enumerated.
            return data.Select(tile => DecorateTile(tile, games)).Where(tile => tile != null);
        }

        private ITileConfiguration DecorateTile(ITileConfiguration data, IEnumerable<IGameConfiguration> games)
        {
            if (data is IGameTileConfiguration)
            {
                return DecorateGameTile((IGameTileConfiguration)data, games);
            }
            if (data is ICrmTileConfiguration)
            {
                return DecorateCrmTile((ICrmTileConfiguration)data);
            }
            // Any other tile type throws out of OnGamesConfigurationData after ResetData has
            // already cleared the previous data.
            throw new Exception("tile is not of type game or crm");
        }

        private ITileConfiguration DecorateGameTile(IGameTileConfiguration data, IEnumerable<IGameConfiguration> games)
        {
            // When no kept game has the tile's GameId, a null game is passed on. This includes
            // games rejected by IsValidGameConfiguration.
            return DecorateGameTile(data, games.FirstOrDefault(game=>game.GameId == data.GameId));
        }

        /// <summary>
        /// Overridable construction point; returning null removes the tile from its category.
        /// </summary>
        protected virtual ITileConfiguration DecorateGameTile(IGameTileConfiguration data, IGameConfiguration game)
        {
            var gameTile = new GameTile(data, game);
            return !gameTile.IsValid ? null : gameTile;
        }

        private static ITileConfiguration DecorateCrmTile(ICrmTileConfiguration data)
        {
            return data;
        }

        public void ChangeCurrentCategory(GameCategory name)
        {
            _currentCategory.Set(GetCategory(name));
        }

        public ICategory GetCategory(GameCategory name)
        {
            // Returns the first category with that name, or null if none matches.
            return _categories.Find(category => category.Name == name);
        }

        public int GetCategoryIndex(GameCategory name)
        {
            // Returns -1 when no category has that name.
            return _categories.FindIndex(category => category.Name == name);
        }

        public GameCategory FindGameInAnyCategory(IGameConfiguration game)
        {
            // When no category contains the game, this yields default(GameCategory).
            return _categories.Where(category => IsGameInCategory(game, category)).Select(category => category.Name).FirstOrDefault();
        }

        public bool CurrentCategoryContainsGame(IGameConfiguration game)
        {
            return IsGameInCategory(game, CurrentCategory.Value);
        }

        private static bool IsGameInCategory(IGameConfiguration game, ICategory category)
        {
            // A null game, a missing category or a category without tiles all count as "not
            // contained".
            if (game == null || category == null || category.Tiles == null || !category.Tiles.Any())
            {
                return false;
            }

            return category.Tiles.OfType<IGameTile>().Any(tile => tile.Game.GameId == game.GameId);
        }

        public IGameConfiguration GetGame(int gameId)
        {
            return _games.Find(game => game.GameId == gameId);
        }

        public IEnumerable<IGameConfiguration> GetGamesToDownloadOnDemand()
        {
            // Deferred filter over the kept games; it reflects _games at the time it is
            // enumerated.
            return _games.Where(game => game.DownloadOnDemand);
        }

        public bool TryGetGameById(int gameId, out IGameConfiguration game)
        {
            game = GetGame(gameId);
            return game != null;
        }

        public bool TryGetGameTileById(int tileId, out IGameTile gameTile)
        {
            return _gameTiles.TryGetValue(tileId, out gameTile);
        }

        public ICrmTileConfiguration GetCrmTileConfiguration(string tileId)
        {
            ICrmTileConfiguration tileConfiguration;
            return TryGetCrmTileById(tileId, out tileConfiguration) ? tileConfiguration : null;
        }

        public bool TryGetCrmTileById(string tileId, out ICrmTileConfiguration crmTile)
        {
            return _crmTiles.TryGetValue(tileId, out crmTile);
        }

        public bool IsUnlocked(IGameTile gameTile)
        {
            // Checks only this model's unlock record, not the tile's own status.
            return _unlockedGames.ContainsKey(gameTile.GameId);
        }

        public bool IsEnabled(IGameTile gameTile)
        {
            return gameTile.Status == GameStatus.Enabled;
        }

        public bool IsEnabledOrUnlocked(IGameTile gameTile)
        {
            return IsEnabled(gameTile) || IsUnlocked(gameTile);
        }

        /// <summary>
        /// Raises GameUnlocked on every call, including repeat unlocks of an already unlocked game.
        /// </summary>
        public void UnlockGame(IGameConfiguration game)
        {
            _unlockedGames[game.GameId] = game;
            if (_gameUnlocked != null)
            {
                _gameUnlocked(game);
            }
        }
    }
}
