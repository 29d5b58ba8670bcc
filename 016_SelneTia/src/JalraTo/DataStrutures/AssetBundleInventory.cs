/*
 * Keeps a process-wide catalogue of asset bundle download entries, loaded from a settings asset in
 * Unity Resources. It answers lookups by name, tells which bundles are game tiles, collectables or
 * embedded, and lists the tile bundles to download for a set of games (with their order) and those
 * to unload. Everything is built lazily from AssetBundleSettings on first use and cached in
 * fields. Items feeds the name dictionary and the embedded list, while GameTiles and the unload
 * list read the settings items directly. Download priority offsets are written onto the shared
 * entries themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Core.Extensions.CSharp;

namespace SelneTia.JalraTo.DataStrutures
{
    public class AssetBundleInventory
    {
        private static AssetBundleInventory _instance;
        /// <summary>
        /// Created on first access and kept for the process; FileName and AssetBundleSettings are
        /// virtual, so a subclass can load a different resource.
        /// </summary>
        public static AssetBundleInventory Instance { get { return _instance ?? (_instance = new AssetBundleInventory()); } }

        protected AssetBundleSettings _assetBundleSettings;
        private Dictionary<string, AssetBundleDownloadInfo> _itemsDictionary;
        private AssetBundleDownloadInfo[] _gameTiles;
        protected AssetBundleDownloadInfo[] _items;
        private AssetBundleDownloadInfo[] _itemsEmebedded;
        private AssetBundelInventoryGameTilesOrderer _gameTilesOrderer;


        #region Consts
        private const Char TypeSeparator = '_';
        #endregion

        public virtual AssetBundleSettings AssetBundleSettings
        {
            get
            {
                // Loaded once; if Resources.Load finds no asset the field stays null and loading
                // is tried again on the next access.
                if (_assetBundleSettings == null)
                {
                    _assetBundleSettings =
                        UnityEngine.Resources.Load<AssetBundleSettings>(FileName);
                }
                return _assetBundleSettings;
            }
        }

        private Dictionary<string, AssetBundleDownloadInfo> ItemsDictionary
        {
            get
            {
                if (_itemsDictionary == null)
                {
                    _itemsDictionary = new Dictionary<string, AssetBundleDownloadInfo>();
                }

                // Filled whenever it is empty, so an empty item list is re-scanned on each access;
                // for duplicate names the last entry wins.
                if (_itemsDictionary.Keys.Count == 0)
                {
                    foreach (AssetBundleDownloadInfo item in Items)
                    {
                        _itemsDictionary[item.Name] = item;
                    }
                }

                return _itemsDictionary;
            }
        }

        public AssetBundleDownloadInfo GetItem(string name)
        {
            AssetBundleDownloadInfo downloadInfo = null;
            if (ItemsDictionary != null)
            {
                ItemsDictionary.TryGetValue(name, out downloadInfo);
            }

            return downloadInfo;
        }

        public IEnumerable<AssetBundleDownloadInfo> GameTiles
        {
            // Filters the settings list directly rather than Items, and the array is kept once
            // built, so later changes to the settings list are not seen.
            get { return _gameTiles ?? (_gameTiles = AssetBundleSettings.Items.Where(arg => arg.IsGameTileAssetBundle).ToArray()); }
        }

        private readonly Func<IEnumerable<string>, Func<AssetBundleDownloadInfo, bool>> _predicateGameTilesAssetBundleDownloadInfo = gameSpriteSheetNames => arg => gameSpriteSheetNames.Contains(arg.GameSpriteSheetName);
        private readonly Func<AssetBundleDownloadInfo, int> _orderByAssetBundleDownloadInfo = arg => arg.GetDownloadPriority();
        private readonly Func<AssetBundleDownloadInfo, string> _selectAssetBundleDownloadInfoName = arg => arg.Name;

        public virtual IEnumerable<AssetBundleDownloadInfo> Items
        {
            get { return _items ?? (_items = AssetBundleSettings.Items.ToArray()); }
        }

        public IEnumerable<AssetBundleDownloadInfo> ItemsEmebedded
        {
            get { return _itemsEmebedded ?? (_itemsEmebedded = Items.Where(asset => asset.IsEmbedded).ToArray()); }
        }

        public AssetBundelInventoryGameTilesOrderer GameTilesOrderer
        {
            // The orderer gets a lambda, so it reads Items each time it invokes it.
            get { return _gameTilesOrderer ?? (_gameTilesOrderer = new AssetBundelInventoryGameTilesOrderer(() => Items)); }
        }

        protected virtual string FileName
        {
            get { return "AssetBundleSettings"; }
        }

        /// <summary>
        /// Returns the text before the first underscore: "gametiles_forest" gives "gametiles". A
        /// name with no underscore, or one starting with it such as "_forest", gives null.
        /// </summary>
        private string GetBundleTypeName(string bundleNameNoVariant)
        {
            string[] tokens = bundleNameNoVariant.Split(new[] { TypeSeparator });
            if (tokens.Length > 1 && !String.IsNullOrEmpty(tokens[0]))
            {
                return tokens[0];
            }

            return null;
        }

        public bool IsCollectableBundle(string bundleNameNoVariant)
        {
            if(bundleNameNoVariant.IsNullOrEmptyOrWhiteSpace())
            {
                throw new ArgumentException("DownloadTileAnalytics - Argument bundleName cannot be null or empty", "bundleName");
            }
            // A known entry flagged as collectable decides the answer by itself, true only when
            // not embedded. Unknown names and unflagged entries fall back to the name prefix
            // "collectables".
            var item = GetItem(bundleNameNoVariant);
            if(item != null && item.IsCollectableAssetBundle)
            {
                if(item.IsEmbedded == false)
                {
                    return true;
                }
                return false;
            }
            string type = GetBundleTypeName(bundleNameNoVariant);
            if(type != null && type == "collectables")
            {
                return true;
            }
            return false;
        }

        public bool IsGameTileBundle(string bundleNameNoVariant)
        {
            if (bundleNameNoVariant.IsNullOrEmptyOrWhiteSpace())
            {
                throw new ArgumentException("DownloadTileAnalytics - Argument bundleName cannot be null or empty",
                    "bundleNameNoVariant");
            }
            // Same order as IsCollectableBundle: the entry's game-tile flag and embedded state
            // first, then the "gametiles" name prefix.
            var item = GetItem(bundleNameNoVariant);
            if (item != null && item.IsGameTileAssetBundle)
            {
                if (item.IsEmbedded == false)
                {
                    return true;
                }
                return false;
            }
            string type = GetBundleTypeName(bundleNameNoVariant);
            if (type != null && type == "gametiles")
            {
                return true;
            }
            return false;
        }

        public bool IsAssetMarkedAsEmbedded(string assetSearchPattern)
        {
            var bundleName = AssetBundleResourceManager.GetBundleWithNoVariant(assetSearchPattern);
            // Matching is by substring, so any embedded entry whose name contains the variant-free
            // bundle name counts.
            var info = ItemsEmebedded.FirstOrDefault((x) => { return x.Name.Contains(bundleName); });
            if (info != null)
                return true;

            return false;
        }

        public void SetPriorityOffset(int priorityOffset, IEnumerable<string> bundles)
        {
            // Names with no entry are skipped; the offset is stored on the shared entry, so every
            // later reader of that entry sees it.
            foreach (var bundle in bundles)
            {
                AssetBundleDownloadInfo item = this.GetItem(bundle);
                if(item != null)
                {
                    item.DownloadPriorityOffset = priorityOffset;
                }
            }
        }
        public void ResetPriorityOffset(int priorityOffset)
        {
            foreach (var bundle in Items)
            {
                // Clears the offset on every entry, not just those given to SetPriorityOffset.
                bundle.DownloadPriorityOffset = 0;
            }
        }

        public string ToString()
        {
            if (AssetBundleSettings == null)
            {
                return null;
            }

            // The header has no line break, so the first entry's text follows it on the same line;
            // each entry then ends with a newline.
            StringBuilder result = new StringBuilder("[AssetBundleSettings.Items]");
            foreach (AssetBundleDownloadInfo item in AssetBundleSettings.Items)
            {
                result.AppendLine(item.ToString());
            }

            return result.ToString();
        }

        public string[] GameTilesBundlesToBeDownloaded(IEnumerable<IGameConfiguration> defaultCategoryGames)
        {
            // Sprite sheet names are lowercased, but GameSpriteSheetName is compared as is with
            // default string equality, so it must already be lowercase to match. The lazy name
            // query is re-run for each tile tested. OrderBy sorts by ascending GetDownloadPriority
            // and keeps settings order for ties.
            var gameSpriteSheetNames = defaultCategoryGames.Select(x => x.SpritesheetName.ToLower());
            var gameTilesBundlesToBeDownloaded = GameTiles
                .Where(_predicateGameTilesAssetBundleDownloadInfo(gameSpriteSheetNames))
                .OrderBy(_orderByAssetBundleDownloadInfo)
                .Select(_selectAssetBundleDownloadInfoName)
                .ToArray();
            return gameTilesBundlesToBeDownloaded;
        }

        private string[] _gameTilesBundlesToUnload;

        public string[] GameTilesBundlesToUnload
        {
            get
            {
                // Tile bundles whose names contain "textures" are left out; the list is built once
                // and cached.
                return _gameTilesBundlesToUnload ??
                       (_gameTilesBundlesToUnload = GameTiles.Where(arg => arg.Name.Contains("textures") == false)
                            .Select(_selectAssetBundleDownloadInfoName)
                            .ToArray());
            }
        }

        protected Func<AssetBundleDownloadInfo, string> orderByAssetBundleName = arg => arg.Name;

        /// <summary>
        /// Writes a separator line, then one line per game's sprite sheet name, to the Unity
        /// console.
        /// </summary>
        public void PrintTile(IEnumerable<IGameConfiguration> gameTiles)
        {
            UnityEngine.Debug.Log("-------------");
            foreach(var gameTile in gameTiles)
            {
                UnityEngine.Debug.Log("tile " + gameTile.SpritesheetName);
            }
        }
    }
}
