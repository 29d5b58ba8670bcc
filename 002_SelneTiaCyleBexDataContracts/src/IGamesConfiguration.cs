using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Lobby game data: tiles per category, games by id, history and favourites.
    /// </summary>
    public interface IGamesConfiguration
    {
        /// <summary>
        /// Contains key value pairs where Key is the category name and value is a collection of game tiles configuration.
        /// </summary>
        IDictionary<GameCategory, IEnumerable<ITileConfiguration>> GameCategories { get; }

        /// <summary>
        /// Keyed by game id.
        /// </summary>
        IDictionary<int, IGameConfiguration> Games { get; }

        IEnumerable<int> GamesHistory { get; }

        IEnumerable<int> FavouriteGames { get; }
    }
}
