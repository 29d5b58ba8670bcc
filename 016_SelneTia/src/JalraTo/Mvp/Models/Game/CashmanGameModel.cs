using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Missions;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Game.Data.Impl;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.JalraTo.Data.Game;
using SelneTia.JalraTo.View.GameShowCase.Tiles;

namespace SelneTia.JalraTo.Mvp.Models.Game
{
    /// <summary>
    /// The lobby's game catalogue with the game being played: its tile, its bets at the player's
    /// level, and the unlock levels each tile's configuration gives.
    /// </summary>
    public class CashmanGameModel : SelneTia.Framework.Mvp.Models.Game.Impl.GameModel, ICashmanGameModel
    {
        private readonly Dictionary<int, IGameTileConfiguration> _gameTileConfigurations = new Dictionary<int, IGameTileConfiguration>();
        private readonly MutableBindableProperty<List<IGameConfiguration>> _gamesToDownloadOnDemand = new MutableBindableProperty<List<IGameConfiguration>>();

        private IBetConfiguration _currentBet;

        private int UserLevel
        {
            get { return Get<IUserModel>().UserExperience.Value.Level; }
        }

        #region Catalogue

        /// <summary>
        /// Each new configuration replaces the tile configurations kept from the last one.
        /// </summary>
        protected override void OnGamesConfigurationData(IGamesConfiguration data)
        {
            _gameTileConfigurations.Clear();
            base.OnGamesConfigurationData(data);
            _gamesToDownloadOnDemand.Value = GetGamesToDownloadOnDemand().ToList();
        }

        protected override ITileConfiguration DecorateGameTile(IGameTileConfiguration data, IGameConfiguration game)
        {
            // On a game shown on several tiles, the last tile's configuration wins.
            if (game != null)
            {
                _gameTileConfigurations[game.GameId] = new GameTileConfigurationDecorator(data, this);
            }

            return base.DecorateGameTile(data, game);
        }

        public override void Reset()
        {
            base.Reset();
            _gameTileConfigurations.Clear();
        }

        public BindableProperty<List<IGameConfiguration>> GamesToDownloadOnDemand
        {
            get { return _gamesToDownloadOnDemand; }
        }

        public IList<IGameConfiguration> GetAllGamesClone()
        {
            return new List<IGameConfiguration>(Games);
        }

        public GameCategory CurrentGameCategory
        {
            get { return CurrentCategory.Value == null ? GameCategory.Unknown : CurrentCategory.Value.Name; }
        }

        /// <summary>
        /// A filter matches a tile whose status and substatus are both in its masks: the games kept
        /// match the include filter, when given, and do not match the exclude filter.
        /// </summary>
        public IEnumerable<IGameConfiguration> GetGamesInCategory(GameCategory category, GameTileFilter includeFilter = null, GameTileFilter excludeFilter = null)
        {
            var gameCategory = GetCategory(category);

            if (gameCategory == null)
            {
                return Enumerable.Empty<IGameConfiguration>();
            }

            return gameCategory.Tiles.OfType<IGameTile>()
                .Where(tile => (includeFilter == null || Matches(includeFilter, tile)) && (excludeFilter == null || !Matches(excludeFilter, tile)))
                .Select(tile => tile.Game);
        }

        private bool Matches(GameTileFilter filter, IGameTile tile)
        {
            var configuration = GetGameTileConfiguration(tile.Game);
            var substatus = configuration == null ? GameSubstatus.Unknown : configuration.Substatus;

            return filter.GameStatusMask.Has(tile.Status) && filter.GameSubstatusMask.Has(substatus);
        }

        public IGameTileConfiguration GetGameTileConfiguration(IGameConfiguration game)
        {
            IGameTileConfiguration configuration;
            return _gameTileConfigurations.TryGetValue(game.GameId, out configuration) ? configuration : null;
        }

        public bool TryGetGameTileByGameId(int gameId, out IGameTile gameTile)
        {
            gameTile = GameTiles.FirstOrDefault(tile => tile.GameId == gameId);
            return gameTile != null;
        }

        public ICategory GetCategory(IGameConfiguration game)
        {
            return Categories.FirstOrDefault(category => category.Tiles.OfType<IGameTile>().Any(tile => tile.GameId == game.GameId));
        }

        public bool IsGameHighRoller(int gameId)
        {
            var highRoller = GetCategory(GameCategory.HighRoller);
            return highRoller != null && highRoller.Tiles.OfType<IGameTile>().Any(tile => tile.GameId == gameId);
        }

        /// <summary>
        /// Ids with no game in the catalogue are skipped.
        /// </summary>
        public IEnumerable<IGameConfiguration> GamesFromIds(ICollection<int> gameIds)
        {
            return gameIds.Select(GetGame).Where(game => game != null);
        }

        public IEnumerable<IGameConfiguration> GetQualifyingGamesForCurrentMission(IMission mission)
        {
            return Games.Where(mission.IsAssignedToGame);
        }

        public IEnumerable<string> GetBundleFromMissionQualifyingGames(IMission mission)
        {
            return GetQualifyingGamesForCurrentMission(mission).Select(GameTileFactory.GetGameBundleName);
        }

        #endregion

        #region Unlocks

        /// <summary>
        /// Games whose tile unlocks above the previous level and at or below the new one.
        /// </summary>
        public ICollection<IGameConfiguration> GamesUnlockedAtLevels(int previousLevel, int newLevel)
        {
            return Games.Where(game => IsUnlockedBetween(GetGameTileConfiguration(game), previousLevel, newLevel)).ToList();
        }

        public bool AreBetsUnlockedAtLevels(int previousLevel, int newLevel)
        {
            return Games.SelectMany(game => game.CoinDenominations)
                .Any(denomination => denomination.AvailableFrom > previousLevel && denomination.AvailableFrom <= newLevel);
        }

        /// <summary>
        /// True when the lowest unlock level among the category's games lies above the previous
        /// level and at or below the new one, so the category had nothing open before.
        /// </summary>
        public bool IsCategoryUnlockedForFirstTimeAtLevels(GameCategory category, int previousLevel, int newLevel)
        {
            var gameCategory = GetCategory(category);

            if (gameCategory == null)
            {
                return false;
            }

            var unlockLevels = gameCategory.Tiles.OfType<IGameTile>()
                .Select(tile => GetGameTileConfiguration(tile.Game))
                .Where(configuration => configuration != null)
                .Select(configuration => configuration.UnlockLevel)
                .ToList();

            return unlockLevels.Any() && unlockLevels.Min() > previousLevel && unlockLevels.Min() <= newLevel;
        }

        private static bool IsUnlockedBetween(IGameTileConfiguration configuration, int previousLevel, int newLevel)
        {
            return configuration != null && configuration.UnlockLevel > previousLevel && configuration.UnlockLevel <= newLevel;
        }

        #endregion

        #region Current game

        public IGameTile CurrentGame { get; private set; }

        public bool HasCurrentGame
        {
            get { return CurrentGame != null; }
        }

        public bool IsCurrentGameInPortraitMode
        {
            get { return HasCurrentGame && CurrentGame.Game.DisplayMode == GameDisplayMode.Portrait; }
        }

        public bool IsCurrentGameWithServerIndex(int id)
        {
            return HasCurrentGame && CurrentGame.GameId == id;
        }

        public IBetConfiguration CurrentBetConfiguration
        {
            get { return _currentBet; }
        }

        /// <summary>
        /// The denomination whose amount is the current line bet; null with no game.
        /// </summary>
        public ICoinDenomination CurrentCoinDenomination
        {
            get
            {
                if (!HasCurrentGame || _currentBet == null)
                {
                    return null;
                }

                return CurrentGame.Game.CoinDenominations.FirstOrDefault(denomination => denomination.Amount == _currentBet.LineBet);
            }
        }

        /// <summary>
        /// True when the player's level now opens a higher bet than the one the game started with.
        /// </summary>
        public bool NewBetsUnlocked
        {
            get
            {
                var bets = new BetConfiguration(CurrentGame.Game, UserLevel, _currentBet.TotalBet);
                return bets.MaxBetLevel != _currentBet.MaxBetLevel;
            }
        }

        public void UpdateBets()
        {
            _currentBet.ChangeLevel(UserLevel);
        }

        public long GetCurrentBetForGame(IGameConfiguration game)
        {
            return IsCurrentGameWithServerIndex(game.GameId) ? _currentBet.TotalBet : 0;
        }

        /// <summary>
        /// The game starts at the denomination's total bet (amount times its multiplier) with the
        /// bets the player's level allows; the GDK model selects it on the server.
        /// </summary>
        public IPromise StartGame(IGameTile game, ICoinDenomination denomination)
        {
            CurrentGame = game;
            _currentBet = new BetConfiguration(game.Game, UserLevel, Convert.ToInt64(denomination.Amount * denomination.BetMultiplier.Value));

            return Get<IGdkModel>().StartGame(new GameSession(game, _currentBet));
        }

        public void EndGame()
        {
            CurrentGame = null;
            _currentBet = null;
        }

        #endregion
    }
}
