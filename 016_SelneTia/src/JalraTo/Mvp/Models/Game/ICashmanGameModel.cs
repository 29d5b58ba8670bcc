/*
 * Game model contract covering the current game session and the game catalogue. StartGame takes a
 * tile and a coin denomination and returns a promise, EndGame closes the session, and the Current
 * properties describe the active game, bet setup and category. Level-range queries report which
 * games, bets or categories unlock between two levels. Lookup methods map ids, missions and
 * configurations to games, tiles, categories, current bets and bundle names.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Missions;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Game.Data;

namespace SelneTia.JalraTo.Mvp.Models.Game
{
    public interface ICashmanGameModel : IGameModel
    {
        bool HasCurrentGame { get; }
        bool IsCurrentGameInPortraitMode { get; }
        ICoinDenomination CurrentCoinDenomination { get; }
        GameCategory CurrentGameCategory { get; }

        IGameTile CurrentGame { get; }
        IBetConfiguration CurrentBetConfiguration { get; }

        bool NewBetsUnlocked { get; }
        void UpdateBets();

        IPromise StartGame(IGameTile game, ICoinDenomination denomination);

        IList<IGameConfiguration> GetAllGamesClone();

        /// <summary>
        /// Both filters default to null; one filter selects games to include and the other selects
        /// games to exclude.
        /// </summary>
        IEnumerable<IGameConfiguration> GetGamesInCategory(GameCategory category, 
            GameTileFilter includeFilter = null, GameTileFilter excludeFilter = null);

        /// <summary>
        /// Games to download on demand, held as a bindable list.
        /// </summary>
        BindableProperty<List<IGameConfiguration>> GamesToDownloadOnDemand { get; }

        /// <summary>
        /// Each level query takes the previous and the new level, so a single call covers every
        /// level crossed in one jump.
        /// </summary>
        ICollection<IGameConfiguration> GamesUnlockedAtLevels(int previousLevel, int newLevel);
        bool AreBetsUnlockedAtLevels(int previousLevel, int newLevel);
        bool IsCategoryUnlockedForFirstTimeAtLevels(GameCategory category, int previousLevel, int newLevel);
        
        bool IsGameHighRoller(int gameId);
        /// <summary>
        /// Try pattern: returns whether a tile exists for the id and passes the tile through the
        /// out parameter.
        /// </summary>
        bool TryGetGameTileByGameId(int gameId, out IGameTile gameTile);
        
        IGameTileConfiguration GetGameTileConfiguration(IGameConfiguration game);
        bool IsCurrentGameWithServerIndex(int id);

        ICategory GetCategory(IGameConfiguration game);

        void EndGame();

        long GetCurrentBetForGame(IGameConfiguration game);

        IEnumerable<IGameConfiguration> GamesFromIds(ICollection<int> gameIds);
        IEnumerable<IGameConfiguration> GetQualifyingGamesForCurrentMission(IMission mission);
        IEnumerable<string> GetBundleFromMissionQualifyingGames(IMission mission);
    }

    /// <summary>
    /// Read-only bundle of the configuration, tile and coin denomination for one game; the
    /// collectables model stores one of these as its current payload.
    /// </summary>
    public interface ICurrentGamePayload
    {
        IGameConfiguration GameConfiguration { get; }
        IGameTile GameTile{ get; }
        ICoinDenomination CoinDenomination { get; }
    }
}
