using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Game.Data
{
    /// <summary>
    /// IGameTile is responsible for extending game specific data to a <see cref="ITileConfiguration"/>
    /// </summary>
    public interface IGameTile : ITileConfiguration
    {
        int GameId { get; }
        int TileId { get; }
        IGameConfiguration Game { get; }
        GameTopper Topper { get; }
        GameFooter Footer { get; }

        /// <summary>
        /// IsValid and Status are separate from Game, so check them before playing the tile.
        /// </summary>
        bool IsValid { get; }
        GameStatus Status { get; }
    }
}
