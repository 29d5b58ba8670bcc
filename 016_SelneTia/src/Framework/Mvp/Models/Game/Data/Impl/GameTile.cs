/*
 * Copies a tile's size, id, topper, footer and status from its configuration at construction and
 * links the tile to its game; IsValid reports whether a game was given.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Game.Data.Impl
{
    public class GameTile: IGameTile, ITileConfiguration
    {
        public GameTile (IGameTileConfiguration tile, IGameConfiguration game)
        {
            Game = game;
            TileSize = tile.TileSize;
            TileId = tile.GameTileId;
            Topper = tile.Topper;
            Footer = tile.Footer;
            Status = tile.Status;
        }

        public int TileId { get; private set; }
        public IGameConfiguration Game { get; private set; }
        public TileSize TileSize { get; private set; }
        public GameTopper Topper { get; private set; }
        public GameFooter Footer { get; private set; }
        public GameStatus Status { get; private set; }
        /// <summary>
        /// Reads through Game, so it throws when IsValid is false.
        /// </summary>
        public int GameId { get { return Game.GameId; } }
        public bool IsValid { get { return Game != null; } }
    }
}
