/*
 * Assigns download priorities to the asset bundles of a list of game tiles, with one band of 40
 * per tile. The tiles are first reordered so that games of the current mission come first. Each
 * tile's bundles are then found by a case-insensitive substring match on its spritesheet name.
 * Each bundle's base comes from the tile's band, the file kind and how many parts its name has.
 */
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SelneTia.Cashman.Models.Missions;

namespace SelneTia.JalraTo.DataStrutures
{
    //ASSET_RELEASE_PRIORITIZING
    public class AssetBundelInventoryGameTilesOrderer
    {
        private const int TileOffset = 40;

        private char[] GameTileNameSeparator = new char[] { '_' };
        private IModelLocator locator;
        private ICashmanMissionsModel _missionModel;
        private readonly Func<IEnumerable<AssetBundleDownloadInfo>> _items;

        public AssetBundelInventoryGameTilesOrderer(Func<IEnumerable<AssetBundleDownloadInfo>> items)
        {
            _items = items;
        }

        protected IModelLocator Locator
        {
            // Found in the scene on first access and cached; MissionModel is resolved through it
            // the same way.
            get { return locator ?? (locator = UnityEngine.Object.FindObjectOfType<ApplicationModelLocator>()); }
        }

        protected ICashmanMissionsModel MissionModel
        {
            get { return _missionModel ?? (_missionModel = Locator.Get<ICashmanMissionsModel>()); }
        }

        public void SetDownloadPriorityForTiles(IEnumerable<IGameConfiguration> gameTiles, int priorityOffset = 0)
        {
            gameTiles = SortGameTilesBasedOnMission(gameTiles);

            // Bands start at priorityOffset minus 40 per tile and rise by 40 per tile; with three
            // tiles and offset 0 the bands are -120, -80 and -40.
            var offset = priorityOffset + gameTiles.Count() * -TileOffset;

            var assetDownloadInfos = _items();

            foreach (var game in gameTiles)
            {
                var searchPattern = game.SpritesheetName.ToLower();

                // A bundle whose name contains several spritesheet names is rewritten for each
                // matching tile, so the last tile processed decides its priority.
                var assetsDownloadInfo = assetDownloadInfos.Where(x => x.Name.ToLower().Contains(searchPattern));

                if (!assetsDownloadInfo.Any())
                {
                    UnityEngine.Debug.LogWarning("Couldn't find any assets download info searching with search pattern: " + searchPattern);
                    // The band is still used up, so the tiles after it keep their positions.
                    offset += TileOffset;
                    continue;
                }

                foreach (var assetDownloadInfo in assetsDownloadInfo)
                {
                    var pathSplit = assetDownloadInfo.Name.Split(GameTileNameSeparator);

                    var basePriority = offset;
                    var filePriority = 1;

                    var lastSplitItem = pathSplit[pathSplit.Length - 1].ToLower();

                    if (lastSplitItem == "atlas")
                    {
                        filePriority = -3;
                    }
                    else if (lastSplitItem.Contains("texture"))
                    {
                        filePriority = -2;
                    }

                    // Atlas gives -3, texture -2 and anything else 1, then 3 is taken off per
                    // underscore: foo_atlas in the -120 band gives -120-3-3=-126.
                    basePriority += filePriority - ((pathSplit.Length - 1) * 3);

                    assetDownloadInfo.DownloadPriorityOffset = 0;
                    assetDownloadInfo.DownloadPriorityBase = basePriority;
                }

                offset += TileOffset;
            }
        }

        private IEnumerable<IGameConfiguration> SortGameTilesBasedOnMission(IEnumerable<IGameConfiguration> gameTiles)
        {
            IOrderedEnumerable<IGameConfiguration> sortedConfigs;
            if (MissionModel.HasCurrentMission && (MissionModel.CurrentMission.Value.GameIds != null && MissionModel.CurrentMission.Value.GameIds.Any()))
            {
                int currentOffset = 0;
                // Each key is the tile's position in the source, lowered by 10000 for mission
                // games. OrderBy is stable, so mission games move to the front and both groups
                // keep their source order.
                sortedConfigs = gameTiles.OrderBy(gameConfig =>
                {
                    var offset = currentOffset;
                    currentOffset ++;

                    if(MissionModel.CurrentMission.Value.GameIds.Contains(gameConfig.GameId))
                    {
                        offset = offset - 10000;
                    }
                    return offset;
                });
            }
            else
            {
                // Without a current mission that lists games, the tiles keep the order they were
                // given in.
                return gameTiles;
            }

            return sortedConfigs;
        }
    }
}
