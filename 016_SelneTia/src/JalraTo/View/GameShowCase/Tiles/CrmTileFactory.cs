/*
 * Builds carousel tiles for CRM tiles. It asks TileFactoryBase to load a shared prefab from one
 * bundle and a size-named texture from another as one batch, then instantiates the prefab from the
 * loaded objects. TileFactory decides, through Creates, whether this factory handles a tile.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Views.Carousel;
using SelneTia.JalraTo.View.GameShowCase.Crms;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Mvp.Models.Assets;
using UnityEngine;

namespace SelneTia.JalraTo.View.GameShowCase.Tiles
{
    public class CrmTileFactory : TileFactoryBase, ITileFactory
    {
        private const string CrmBundleName = "gameshow";
        private const string CrmTextureBundleName = "gameshow_texture";
        private const string CrmTileName = "CrmTile";

        public IPromise<GameObject> Create(IAssetModel assetModel, ITileConfiguration tile, ShowCaseType showCaseType)
        {
            // The cast result is only used to name the texture; GetDefaultGraphicsName reads its
            // TileSize.
            var crmTileConfiguration = tile as ICrmTile;
            // Paths are bundle name, a slash and asset name, e.g. "gameshow/CrmTile".
            var sources = new List<string>
            {
                CrmBundleName + "/" + GetPrefabName(),
                CrmTextureBundleName + "/" + GetDefaultGraphicsName(crmTileConfiguration)
            };
            return Create(assetModel, tile, showCaseType, sources);
        }
    
        public bool HasToBeShowed(ITileConfiguration tile)
        {
            // Any tile that is an ICrmTile is shown; no other condition is checked.
            var crm =  tile as ICrmTile;
            if( crm != null )
                return true;
            return false;
        }

        private string GetDefaultGraphicsName(ICrmTile tile)
        {
            // The size enum name is lowercased and appended, so a TileSize of Tall gives
            // "wildwings_tile_tall".
            return "wildwings_tile_" + TileSize.GetName(typeof (TileSize), tile.TileSize).ToLower();
        }

        private string GetPrefabName()
        {
            return CrmTileName;
        }

        protected override GameObject SetupCreatedTile(ITileConfiguration tile, ShowCaseType showCaseType, List<Object> resourcesLoaded)
        {
            GameObject createdTile = null;
            // Only the prefab is looked up by name here; the texture is loaded in the same batch
            // but not read from the list.
            var tilePrefab = GetFromList<Object>(GetPrefabName(), resourcesLoaded);
            // A null result makes the base fail the returned promise instead of dispatching it.
            createdTile = Object.Instantiate(tilePrefab) as GameObject;

            return createdTile;
        }

        public bool Creates(ITileConfiguration tile)
        {
            // Creates tests ICrmTileConfiguration, while HasToBeShowed and the texture name use
            // ICrmTile.
            var result = tile as ICrmTileConfiguration != null;
            return result;
        }
    }
}
