/*
 * Decides which carousel tiles are shown and which are preloaded. TileFilter combines the filters
 * registered with it and answers yes when any one of them does. GameTileFilter accepts game tiles
 * and marks secret upcoming games for preloading. CrmTileFilter accepts CRM tiles and never
 * preloads them.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using SelneTia.JalraTo.Utilities.Lambda;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.JalraTo.View.GameShowCase.Crms;

namespace SelneTia.JalraTo.Mvp.Views.Carousel.Tiles.Filters
{
    [UsedImplicitly]
    public class TileFilter : ITileFilter
    {
        /// <summary>
        /// Filled only through Register; with no filters registered, both checks return false for
        /// every tile.
        /// </summary>
        private List<ITileFilter> _filters = new List<ITileFilter>();

        public bool HasToBeShowed(ITileConfiguration tile)
        {
            foreach (ITileFilter filter in _filters)
            {
                // Stops at the first filter that answers true, so later filters are not asked.
                if (filter.HasToBeShowed(tile))
                    return true;
            }

            return false;
        }

        public bool HasToBePreloaded(ITileConfiguration tile)
        {
            foreach (ITileFilter filter in _filters)
            {
                if (filter.HasToBePreloaded(tile))
                    return true;
            }

            return false;
        }

        public void Register(ITileFilter filter)
        {
            // Duplicates are not rejected; a filter registered twice is just asked twice.
            _filters.Add(filter);
        }

        /// <summary>
        /// Does not use the registered filters. It applies the given predicate eagerly and returns
        /// a new list; for example, passing HasToBeShowed keeps only the tiles some filter accepts.
        /// </summary>
        public IEnumerable<ITileConfiguration> FilterTiles(IEnumerable<ITileConfiguration> tiles, Func<ITileConfiguration, bool> predicate)
        {
            var tilesToShow = new List<ITileConfiguration>();
            foreach (var tile in tiles)
            {
                if (predicate(tile))
                    tilesToShow.Add(tile);
            }

            return tilesToShow;
        }
    }

    [UsedImplicitly]
    public class GameTileFilter : ITileFilter
    {
        private readonly ICashmanGameModel _gameModel;

        public GameTileFilter(ICashmanGameModel gameModel)
        {
            _gameModel = gameModel;
        }

        public bool HasToBeShowed(ITileConfiguration tile)
        {
            IGameTile gameTile = tile as IGameTile;
            if (gameTile != null)
            {
                return true;
            }

            return false;
        }

        public bool HasToBePreloaded(ITileConfiguration tile)
        {
            // Only game tiles whose game is scheduled (coming soon) with the Secret substatus are preloaded.
            return tile is IGameTile && IsSecretTile(tile as IGameTile);
        }

        private bool IsSecretTile(IGameTile gameTile)
        {
            // The game's configuration is fetched from the game model on each call rather than
            // read from the tile.
            var gameConfig = _gameModel.GetGameTileConfiguration(gameTile.Game);
            return gameConfig.Status == GameStatus.ComingSoon && gameConfig.Substatus == GameSubstatus.Secret;
        }
    }

    [UsedImplicitly]
    public class CrmTileFilter : ITileFilter
    {
        public bool HasToBeShowed(ITileConfiguration tile)
        {
            // Being a CrmTile is enough to be shown; no further condition is checked.
            CrmTile monoBehaviourTile = tile as CrmTile;
            if (monoBehaviourTile != null)
            {
                return true;
            }

            return false;
        }

        public bool HasToBePreloaded(ITileConfiguration tile)
        {
            return false;
        }
    }
}
