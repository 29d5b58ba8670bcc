using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Views.Carousel;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Game.Data;
using UnityEngine;

namespace SelneTia.JalraTo.View.GameShowCase.Tiles
{
    public class GameTileFactory : TileFactoryBase, ITileFactory
    {
        private const string TilesBundleName = "gametiles";
        private const string TilesNamePrefix = "tile";
        private const string TileSmallSuffix = "1x1";
        private const string TileTallSuffix = "1x2";
        private const string TileHugeSuffix = "2x2";

        public IPromise<GameObject> Create(IAssetModel assetModel, ITileConfiguration tile, ShowCaseType showCaseType)
        {
            // An IGameTile is assumed, because GetPrefabName reads Game and TileSize without a
            // null check.
            var gameTile = tile as IGameTile;
            var sources = new List<string> { TilesBundleName + "/" + GetPrefabName(gameTile) };
           
            return Create(assetModel, tile, showCaseType, sources);
        }

        protected override GameObject SetupCreatedTile(ITileConfiguration tile, ShowCaseType showCaseType, List<UnityEngine.Object> resourcesLoaded)
        {
            var gameTile = tile as IGameTile;
            GameObject createdTile = null;
            // The loaded asset's name must equal the computed prefab name exactly, or GetFromList
            // returns null.
            var tilePrefab = GetFromList<UnityEngine.Object>(GetPrefabName(gameTile), resourcesLoaded);
            createdTile = UnityEngine.Object.Instantiate(tilePrefab) as GameObject;

            return createdTile;
        }

        public bool HasToBeShowed(ITileConfiguration tile)
        {
            var gameTile = tile as IGameTile;
            // Locked games are hidden. Any other status, or a non-game tile, is decided by this
            // check alone.
            return gameTile != null && gameTile.Status != GameStatus.Locked;
        }

        private string GetPrefabName(IGameTile tile)
        {
            return GetPrefabName(tile.Game.SpritesheetName, tile.TileSize);
        }

        private string GetPrefabName(string spritesheetName, TileSize tileSize)
        {
            // A lowercased spritesheet name "Wolf" on a Small tile gives "tile_wolf_1x1".
            return string.Format("{0}_{1}_{2}", TilesNamePrefix, spritesheetName.ToLower(), GetTileSizeSuffix(tileSize));
        }

        private string GetTileSizeSuffix(TileSize tileSize)
        {
            // Small maps to 1x1, Tall to 1x2 and Huge to 2x2. Any unlisted size falls back to
            // 1x2.
            switch (tileSize)
            {
                case TileSize.Small:
                    return TileSmallSuffix;
                case TileSize.Tall:
                   return TileTallSuffix;
                case TileSize.Huge:
                    return TileHugeSuffix;
                default:
                    return TileTallSuffix;
            }
        }

        /// <summary>
        /// A game's own lobby bundle, named from its lowercased spritesheet: "Wolf" gives
        /// "gametiles_wolf". Its texture bundles are that bundle's dependencies.
        /// </summary>
        public static string GetGameBundleName(IGameConfiguration game)
        {
            return string.Format("{0}_{1}", TilesBundleName, game.SpritesheetName.ToLower());
        }

        /// <summary>
        /// Loads the picture that stands for the game, its logo from the game's lobby atlas. True
        /// when it is there at once (the promise has settled), false while it is still loading.
        /// </summary>
        public bool GetGamePreviewSprite(IAssetModel assetModel, IGameConfiguration game, out IPromise<Sprite> sprite)
        {
            sprite = assetModel.LoadSprite(game.GetLogoAtlasPath(), game.GetLogoAssetName(), true, true);
            return sprite.State != BasePromise.PromiseState.Pending;
        }

        /// <summary>
        /// The game's tile prefab for that tile's size, loaded but not instantiated: the level-up
        /// rewards popup puts it in its own container.
        /// </summary>
        public IPromise<UnityEngine.Object> CreateLevelUpContent(IAssetModel assetModel, IGameTileConfiguration tile, IGameConfiguration game)
        {
            return assetModel.LoadAsset<UnityEngine.Object>(TilesBundleName + "/" + GetPrefabName(game.SpritesheetName, tile.TileSize), true, true);
        }

        public bool Creates(ITileConfiguration tile)
        {
            return tile as IGameTile != null;
        }
    }
}
