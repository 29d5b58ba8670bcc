/*
 * Holds the lobby's game catalogue and the state of the one game being played. A games
 * configuration pushed through the router replaces the game list, the download-on-demand list and
 * the categories. Game tiles are filtered by the subclass's asset check, and each tile's unlock
 * data is kept by game id for the level queries. Play runs in order: SetCurrentGame picks the game
 * and builds its bet configuration, StartGame asks Atlas to select it and stores the returned
 * configuration and round token, and PlaceBet and SettleBet then send each round's payload under
 * that configuration's game id. EndGame clears the current game.
 */
using SelneTia.CyleBex.DataContracts;
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Utilities.DataRouting;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.Mvp.Models.Messages;
using Elrorex.Gdk.Payload;

namespace SelneTia.Framework.Mvp.Models.Games
{
    /// <summary>
    /// Subclasses supply IsGameAssetAvailable; the rest works off the data received in OnGameData
    /// and the current-game state set by SetCurrentGame and StartGame.
    /// </summary>
    public abstract class GameModel : Model, IModel, IGameModel
    {
        public const string GameBetTypeLines = "line_based";
        public const string GameBetTypeReel = "reel_based";

        public GameModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel)
            : base(modelLocator, router, errorModel)
        {
        }

        /// <summary>
        /// Paired with Destroy: the handler stays registered with the router until Destroy removes
        /// it, and each configuration it receives replaces the catalogue wholesale.
        /// </summary>
        protected override void Init()
        {
            Router.Subscribe<IGamesConfiguration>(OnGameData);
        }

        protected override void Destroy()
        {
            Router.Unsubscribe<IGamesConfiguration>(OnGameData);
        }


        /// <summary>
        /// Shared with GameConfigurationExtension, which uses it as the folder prefix of logo
        /// texture paths.
        /// </summary>
        public const string GameTextureBundle = "gametiles_texture";
        /// <summary>
        /// Null until the first configuration arrives, so AllGames, GetAllGamesClone and the unlock
        /// queries need that data first.
        /// </summary>
        private ICollection<IGameConfiguration> _allGames;
        private readonly MutableBindableProperty<List<IGameConfiguration>> _gamesToDownloadOnDemand = new MutableBindableProperty<List<IGameConfiguration>>();
        /// <summary>
        /// Starts at Unknown, so GetCurrentCategory finds nothing until ChangeCategory picks a
        /// category present in the data, unless the data itself holds an Unknown category.
        /// </summary>
        private readonly MutableBindableProperty<GameCategory> _currentCategory = new MutableBindableProperty<GameCategory>(GameCategory.Unknown);
        private readonly MutableBindableProperty<IEnumerable<ICategory>> _categories = new MutableBindableProperty<IEnumerable<ICategory>>();
        /// <summary>
        /// Keyed by game id; it is replaced, not merged, by each configuration and read by
        /// GetGameById.
        /// </summary>
        private IDictionary<int, IGameConfiguration> _games = new Dictionary<int, IGameConfiguration>();

        private readonly MutableBindableProperty<IGameConfiguration> _currentGame = new MutableBindableProperty<IGameConfiguration>();
        // A game's lobby data (unlock level, cabinet) comes on its tile configuration, kept here
        // by game id as the tiles are read.
        private readonly Dictionary<int, IGameTileConfiguration> _tileConfigurations = new Dictionary<int, IGameTileConfiguration>();
        /// <summary>
        /// Set when StartGame succeeds and cleared by EndGame; CurrentGameID, and through it
        /// PlaceBet and SettleBet, read it.
        /// </summary>
        private ISelectedGameConfiguration _currentGameConfiguration;
        /// <summary>
        /// Taken from the selected configuration on start, then overwritten by each bet placed or
        /// settled.
        /// </summary>
        private long _currentRoundToken;
        private BetConfiguration _currentBetConfiguration;

        /// <summary>
        /// The steps run in this order. If a tile of unknown type makes GetTilesFromData throw, the
        /// game list and download list are already replaced while _games keeps the previous data.
        /// Tile configurations stored from earlier data stay until a new tile with the same game id
        /// overwrites them.
        /// </summary>
        private void OnGameData(IGamesConfiguration data)
        {
            _allGames = data.Games.Values;
            _gamesToDownloadOnDemand.Value = GetDownloadOnDemandGamesFromData(_allGames);
            _categories.Value = GetCategoriesFromData(data.GameCategories, data.Games);
            _games = data.Games;
        }

        /// <summary>
        /// Read on each access, so bet calculations use the user's level at the time of the call.
        /// </summary>
        private int UserExperienceLevel
        {
            get { return Locator.Get<IUserModel>().UserExperience.Value.Level; }
        }

        private string PlatformAccountId
        {
            get { return Locator.Get<IUserModel>().PlatformAccountId.Value; }
        }

        protected abstract bool IsGameAssetAvailable(IGameConfiguration gameConfig);

        #region Categories
        /// <summary>
        /// Builds one category per key, in the dictionary's enumeration order; a category whose
        /// tiles are all filtered out is still added with an empty tile list.
        /// </summary>
        protected virtual IEnumerable<ICategory> GetCategoriesFromData(IDictionary<GameCategory, IEnumerable<ITileConfiguration>> categories, IDictionary<int, IGameConfiguration> games)
        {
            List<ICategory> listOfCategorys = new List<ICategory>();
            foreach (GameCategory gameCategory in categories.Keys)
            {
                Category itemCategory = new Category();
                itemCategory.Name = gameCategory;
                itemCategory.Tiles = GetTilesFromData(categories[gameCategory], games);
                listOfCategorys.Add(itemCategory);
            }
            return listOfCategorys;
        }

        /// <summary>
        /// Game tiles are kept only if the subclass reports their assets available, CRM tiles pass
        /// through unchanged, and any other tile type throws and stops the whole read.
        /// </summary>
        protected virtual IEnumerable<ITileConfiguration> GetTilesFromData(IEnumerable<ITileConfiguration> tiles, IDictionary<int, IGameConfiguration> games)
        {
            IList<ITileConfiguration> outputTiles = new List<ITileConfiguration>();
            foreach (ITileConfiguration tile in tiles)
            {
                if (IsGameTile(tile))
                {
                    // The cast cannot give null here because IsGameTile has just matched the type.
                    IGameTile data = GetGameTileFromData(tile as IGameTileConfiguration, games);

                    if (IsGameAssetAvailable(data.Game))
                    {
                        outputTiles.Add(data);
                    }
                    else
                    {
                        // The tile is dropped, but its configuration was already recorded, so
                        // unlock levels still cover the game.
                        Log.Warn(this, "Game asset not available: " + data.Game.DisplayName);
                    }
                }
                else if (IsCrmTile(tile))
                {
                    outputTiles.Add(tile);
                }
                else
                {
                    throw new System.Exception("tile is not of type game or crm");
                }
            }

            return outputTiles;
        }

        protected virtual IGameTile GetGameTileFromData(IGameTileConfiguration tile, IDictionary<int, IGameConfiguration> games)
        {
            // Recorded before the asset check in GetTilesFromData. A later tile for the same game
            // id replaces an earlier one, so a game listed in two categories keeps the tile read
            // last.
            _tileConfigurations[tile.GameId] = tile;
            // The indexer throws KeyNotFoundException when the tile names a game id missing from
            // games.
            return new GameTile()
            {
                TileSize = tile.TileSize,
                Game = games[tile.GameId],
            };
        }

        private bool IsGameTile(ITileConfiguration tile)
        {
            return tile is IGameTileConfiguration;
        }

        private bool IsCrmTile(ITileConfiguration tile)
        {
            return tile is ICrmTileConfiguration;
        }
        #endregion

        #region Unlocks

        protected ICollection<IGameConfiguration> AllGames
        {
            get
            {
                return _allGames;
            }
        }

        /// <summary>
        /// Returns a new list, so callers can add or remove items without touching the catalogue;
        /// the configuration objects themselves are shared.
        /// </summary>
        public IList<SelneTia.CyleBex.DataContracts.IGameConfiguration> GetAllGamesClone()
        {
            return new List<IGameConfiguration>(_allGames);
        }

        public BindableProperty<List<IGameConfiguration>> GamesToDownloadOnDemand
        {
            get
            {
                return _gamesToDownloadOnDemand;
            }
        }

        /// <summary>
        /// Keeps the games whose DownloadOnDemand flag is set, in the order of the source
        /// collection.
        /// </summary>
        protected List<IGameConfiguration> GetDownloadOnDemandGamesFromData(ICollection<SelneTia.CyleBex.DataContracts.IGameConfiguration> games)
        {
            List<IGameConfiguration> gamesToDownloadOnDemand = new List<IGameConfiguration>();
            foreach (IGameConfiguration game in games)
            {
                if (game.DownloadOnDemand)
                {
                    gamesToDownloadOnDemand.Add(game);
                }
            }
            return gamesToDownloadOnDemand;
        }

        /// <summary>
        /// Half-open range (previousLevel, newLevel]. For example, levels 4 to 6 include unlock
        /// levels 5 and 6 but not 4.
        /// </summary>
        /// <summary>
        /// The lobby tile read for the game, or null when no category holds one.
        /// </summary>
        public IGameTileConfiguration GetGameTileConfiguration(IGameConfiguration game)
        {
            IGameTileConfiguration tile;
            return _tileConfigurations.TryGetValue(game.GameId, out tile) ? tile : null;
        }

        /// <summary>
        /// The game's unlock level as its lobby tile gives it; 0 (open) for a game with no tile.
        /// </summary>
        public int GetUnlockLevel(IGameConfiguration game)
        {
            var tile = GetGameTileConfiguration(game);
            return tile == null ? 0 : tile.UnlockLevel;
        }

        /// <summary>
        /// Uses the same half-open range as AreBetsUnlockedAtLevels. With previous 4 and new 6,
        /// games unlocking at 5 or 6 are returned; a game without a tile (level 0) is never
        /// returned when previousLevel is zero or more.
        /// </summary>
        public ICollection<IGameConfiguration> GamesUnlockedAtLevels(int previousLevel, int newLevel)
        {
            List<IGameConfiguration> unlockedGames = new List<IGameConfiguration>();

            foreach (IGameConfiguration game in AllGames)
            {
                int unlockLevel = GetUnlockLevel(game);
                if (unlockLevel > previousLevel && unlockLevel <= newLevel)
                {
                    unlockedGames.Add(game);
                }
            }

            return unlockedGames;
        }

        /// <summary>
        /// Returns true at the first coin denomination of any game whose AvailableFrom lies in
        /// (previousLevel, newLevel]. For example, a denomination available from 10 counts for
        /// levels 9 to 10 but not for 10 to 12.
        /// </summary>
        public bool AreBetsUnlockedAtLevels(int previousLevel, int newLevel)
        {
            foreach (IGameConfiguration game in AllGames)
            {
                foreach (ICoinDenomination denom in game.CoinDenominations)
                {
                    if (denom.AvailableFrom > previousLevel && denom.AvailableFrom <= newLevel)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Scans the high-roller category's tiles. Only tiles of the concrete GameTile class are
        /// checked, so another IGameTile type returned by an override of GetGameTileFromData would
        /// not match.
        /// </summary>
        public bool IsGameHighRoller(int gameId)
        {
            IEnumerable<ITileConfiguration> highRollerTiles = GetCategoryByName(GameCategory.HighRollerRoom).Tiles;
            foreach (ITileConfiguration tile in highRollerTiles)
            {
                bool isAGameTile = tile is GameTile;
                if (isAGameTile)
                {
                    GameTile gameTile = tile as GameTile;
                    if (gameTile.Game.GameId == gameId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Category methods
        public BindableProperty<GameCategory> CurrentCategory
        {
            get
            {
                return _currentCategory;
            }
        }

        /// <summary>
        /// Only sets the bound value, so subscribers to CurrentCategory react; the category is not
        /// checked against the loaded data.
        /// </summary>
        public void ChangeCategory(GameCategory category)
        {
            _currentCategory.Value = category;
        }
        #endregion

        #region Queries
        public BindableProperty<IEnumerable<ICategory>> Categories
        {
            get
            {
                return _categories;
            }
        }

        public ICategory GetCategoryByName(GameCategory name)
        {
            foreach (var category in Categories.Value)
            {
                if (category.Name == name)
                    return category;
            }
            return null;
        }

        /// <summary>
        /// Returns the first category, in Categories order, that holds a tile for the game, using
        /// the same GameTile-only match as IsGameHighRoller. It returns null when no category lists
        /// the game, for example when the game's assets were unavailable.
        /// </summary>
        public ICategory GetCategoryByGame(IGameConfiguration game)
        {
            foreach (var category in Categories.Value)
            {
                foreach (var tile in category.Tiles)
                {
                    bool isAGameTile = tile is GameTile;
                    if (isAGameTile)
                    {
                        GameTile gameTile = tile as GameTile;
                        if (gameTile.Game.GameId == game.GameId)
                            return category;
                    }
                }
            }
            return null;
        }

        public ICategory GetCurrentCategory()
        {
            return Categories.Value.FirstOrDefault(c => c.Name == CurrentCategory.Value);
        }

        /// <summary>
        /// Unlike the indexer used while building tiles, an unknown id returns null here.
        /// </summary>
        public IGameConfiguration GetGameById(int gameId)
        {
            if (!_games.ContainsKey(gameId))
                return null;

            return _games[gameId];
        }


        public BindableProperty<IGameConfiguration> CurrentGame
        {
            get
            {
                return _currentGame;
            }
        }

        public bool HasCurrentGame
        {
            get
            {
                return CurrentGame.Value != null;
            }
        }

        public bool IsCurrentGameInPortraitMode
        {
            get
            {
                // False when there is no current game, so callers need no separate null check.
                return HasCurrentGame && CurrentGame.Value.DisplayMode == GameDisplayMode.Portrait;
            }
        }

        public SelneTia.CyleBex.DataContracts.ISelectedGameConfiguration CurrentGameConfiguration
        {
            get
            {
                return _currentGameConfiguration;
            }
        }

        public long CurrentRoundToken
        {
            get
            {
                return _currentRoundToken;
            }
        }

        public int CurrentGameID
        {
            // Parses the string id from the Atlas selection rather than from CurrentGame, so it
            // needs a successful StartGame; int.Parse throws FormatException on a non-numeric id.
            get { return int.Parse(_currentGameConfiguration.GameId); }
        }
        #endregion

        #region Connected
        [System.Obsolete("use SetCurrentGame(game, denomination) & StartGame() instead")]
        public virtual IPromise StartGame(IGameConfiguration game, ICoinDenomination denomination)
        {
            // Same as calling the two replacement methods in this order.
            SetCurrentGame(game, denomination);
            return StartGame();
        }

        /// <summary>
        /// Wraps the typed selection promise in an untyped one. On success the configuration and
        /// its token are stored before dispatching, so listeners can already read
        /// CurrentGameConfiguration and CurrentGameID; on failure the exception is passed through
        /// unchanged.
        /// </summary>
        public virtual IPromise StartGame()
        {
            IPromise outcome = new Promise();

            SelectGame().Then(this.Lambda<ISelectedGameConfiguration>(data =>
            {
                _currentGameConfiguration = data;
                _currentRoundToken = _currentGameConfiguration.Token;

                outcome.Dispatch();

            })).Fail(this.Lambda<System.Exception>(ex =>
            {
                outcome.ReportFail(ex);
            }));

            return outcome;
        }

        /// <summary>
        /// Must come before StartGame, since SelectGame reads CurrentGame. It replaces the bet
        /// configuration with one that starts at the denomination's amount for the user's current
        /// level.
        /// </summary>
        public virtual void SetCurrentGame(IGameConfiguration game, ICoinDenomination denomination)
        {
            _currentGame.Value = game;
            LoadCurrentBetConfiguration(denomination);
        }

        /// <summary>
        /// The bet configuration and round token are left as they are until the next SetCurrentGame
        /// or bet.
        /// </summary>
        public virtual void EndGame()
        {
            _currentGame.Value = null;
            _currentGameConfiguration = null;
        }

        protected IPromise<ISelectedGameConfiguration> SelectGame()
        {
            return Atlas.SelectGame(CurrentGame.Value.GameId);
        }

        /// <summary>
        /// Copies the round payload into a request under the user's platform account and the
        /// selected game id. The response data is ignored: only success or failure reaches the
        /// caller, and failures are also logged.
        /// </summary>
        public IPromise PlaceBet(RoundStartedPayload payload)
        {
            IPromise outcome = new Promise();

            PlaceBetRequest request = new PlaceBetRequest();
            request.UserId = PlatformAccountId;
            request.GameId = CurrentGameID;
            request.Wager = payload.Wager;
            request.Token = payload.Token;
            request.SessionId = payload.SessionId;
            request.GameSignature = payload.Signature;
            // Stored when the request is sent, before the service answers, so it changes even if
            // the bet fails.
            _currentRoundToken = request.Token;

            Atlas.PlaceBet(request).Then(this.Lambda<IBetPlacedData>((data) =>
            {
                outcome.Dispatch();
            })).Fail(this.Lambda<System.Exception>((System.Exception error) =>
            {
                Log.Warn(this, "Place Bet error: " + error.Message);
                outcome.ReportFail(error);
            }));

            return outcome;
        }

        /// <summary>
        /// Mirrors PlaceBet and adds the round's win to the request.
        /// </summary>
        public IPromise SettleBet(RoundEndedPayload payload)
        {
            IPromise outcome = new Promise();

            SettleBetRequest request = new SettleBetRequest();
            request.UserId = PlatformAccountId;
            request.GameId = CurrentGameID;
            request.Wager = payload.Wager;
            request.Win = payload.Win;
            request.Token = payload.Token;
            request.SessionId = payload.SessionId;
            request.GameSignature = payload.Signature;
            _currentRoundToken = request.Token;

            Atlas.SettleBet(request).Then(this.Lambda<IBetSettledData>((data) =>
            {
                outcome.Dispatch();
            })).Fail(this.Lambda<System.Exception>((System.Exception error) =>
            {
                Log.Warn(this, "Settle Bet error: " + error.Message);
                outcome.ReportFail(error);
            }));

            return outcome;
        }
        #endregion

        #region Bets
        /// <summary>
        /// Converts a total bet into the unit the bet configuration holds by dividing by the game's
        /// bet multiplier; a bet of 500 with a multiplier of 25 becomes 20. Needs SetCurrentGame
        /// first.
        /// </summary>
        public void CurrentBetChanged(long bet)
        {
            _currentBetConfiguration.ChangeCurrentBet(bet / CurrentGame.Value.BetMultiplier.Value);
        }

        public IBetConfiguration CurrentBetConfiguration
        {
            get { return _currentBetConfiguration; }
        }

        /// <summary>
        /// Builds a throwaway configuration at the user's present level and compares its max bet
        /// level with the held one. True means the level now gives a different maximum, which
        /// UpdateMaxBet applies.
        /// </summary>
        public bool NewBetsUnlocked
        {
            get 
            {
                IBetConfiguration tempBetConfiguration = new BetConfiguration(CurrentGame.Value, _currentBetConfiguration.CurrentBet, UserExperienceLevel);
                return tempBetConfiguration.MaxBetLevel != _currentBetConfiguration.MaxBetLevel;
            }
        }

        /// <summary>
        /// Recalculates the held configuration's maximum for the user's current level.
        /// </summary>
        public void UpdateMaxBet()
        {
            _currentBetConfiguration.ChangeMaxBet(CurrentGame.Value, UserExperienceLevel);
        }

        private void LoadCurrentBetConfiguration(ICoinDenomination denomination)
        {
            _currentBetConfiguration = new BetConfiguration(CurrentGame.Value, denomination.Amount, UserExperienceLevel);
        }

        /// <summary>
        /// Finds the current game's denomination whose amount equals the current bet. It returns
        /// null when the bet matches none, for example after CurrentBetChanged sets a value that is
        /// not in the list.
        /// </summary>
        public ICoinDenomination CurrentCoinDenomination
        {
            get 
            {
                foreach (ICoinDenomination denom in CurrentGame.Value.CoinDenominations)
                {
                    if (denom.Amount == CurrentBetConfiguration.CurrentBet)
                    {
                        return denom;
                    }
                }
                return null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Tile built by GetGameTileFromData, pairing a game configuration with its lobby tile size;
    /// the category queries match tiles by this concrete type.
    /// </summary>
    public class GameTile : ITileConfiguration, IGameTile
    {
        private TileSize _tileSize;
        private IGameConfiguration _game;

        public GameTile()
        {
        }

        public IGameConfiguration Game
        {
            get { return _game; }
            set { _game = value; }
        }

        public TileSize TileSize
        {
            get { return _tileSize; }
            set { _tileSize = value; }
        }
    }
}
