/*
 * Keeps the game tile downloads in progress, one entry per bundle name, where several bundles can
 * share one sprite sheet. Add keeps bundle names unique, so the SingleOrDefault lookups in Remove
 * and SetDownloadGameTile find at most one tile. SetDownloadGameTile marks bundles as downloaded.
 * IsGameTileDownloaded groups tiles by sprite sheet and reports a sheet only once exactly
 * BundleNumberXGameTile of its bundles are marked. All name matching goes through the nested
 * predicate class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    public class DownLoadGameTileCollection : IDownloadGameTileCollection
    {
        #region Private Variables

        private readonly List<IDownloadGameTile> _items;
        /// <summary>
        /// Created on the first read of Items and then kept; it wraps _items rather than copying
        /// it, so later Add, Remove and Clear calls show through.
        /// </summary>
        private ReadOnlyCollection<IDownloadGameTile> _itemsReadOnlyCollection;
        /// <summary>
        /// IsGameTileDownloaded returns a tile only when the downloaded count for a sprite sheet
        /// equals this value exactly.
        /// </summary>
        private const int BundleNumberXGameTile = 3;

        #endregion

        #region Constructors

        public DownLoadGameTileCollection()
        {
            _items = new List<IDownloadGameTile>();
        }
        #endregion

        #region Properties

        public ReadOnlyCollection<IDownloadGameTile> Items
        {
            get
            {
                return _itemsReadOnlyCollection ?? (_itemsReadOnlyCollection = new ReadOnlyCollection<IDownloadGameTile>(_items));
            }
        }
        #endregion

        #region Public Methods

        public void Add(IDownloadGameTile downloadGameTile)
        {
            if (ReferenceEquals(null, downloadGameTile))
            {
                throw new ArgumentException("DownloadTileAnalytics - Argument downloadGameTile cannot be null", "downloadGameTile");
            }
            // Duplicates are refused here, and this is the only place items enter the list, so
            // bundle names stay unique.
            if (Contains(downloadGameTile.BundleName))
            {
                throw new InvalidOperationException(String.Format("DownloadTileAnalytics - This bundle:{0} is already in the list",downloadGameTile.BundleName));
            }
            _items.Add(downloadGameTile);

        }
        public bool Contains(string bundleName)
        {
            var predicate = new DownloadGameTilePredicate(bundleName);
            return _items.Any(predicate.CheckBundleName);
        }
        public int Count(string spriteSheetName)
        {
            return GetItemsWithSpriteSheetName(spriteSheetName).Count();
        }
        public int Count()
        {
            return _items.Count;
        }
        public void Clear()
        {
            _items.Clear();
        }
        public void Remove(IDownloadGameTile downloadGameTile)
        {
            UnityEngine.Debug.LogWarning("***>> Remove byIDownloadGameTile " + downloadGameTile.BundleName);
            if (ReferenceEquals(null, downloadGameTile))
            {
                throw new ArgumentException("DownloadTileAnalytics - Argument downloadGameTile cannot be null", "downloadGameTile");
            }
            // The stored tile is found by bundle name, not by reference, so a different instance
            // with the same name removes the stored one.
            var predicate = new DownloadGameTilePredicate(downloadGameTile.BundleName);
            IDownloadGameTile tile = _items.SingleOrDefault(predicate.CheckBundleName);
            if (ReferenceEquals(null, tile))
            {
                throw new InvalidOperationException(String.Format("DownloadTileAnalytics - This bundle:{0} doenst exist in the list", downloadGameTile.BundleName));
            }

            _items.Remove(tile);
        }
        /// <summary>
        /// Unlike the tile overload, a missing name is not an error; RemoveAll simply removes
        /// nothing.
        /// </summary>
        public void Remove(string bundleName)
        {
            UnityEngine.Debug.LogWarning("***>> Remove " + bundleName);

            var predicate = new DownloadGameTilePredicate(bundleName);
            int result = _items.RemoveAll(predicate.CheckBundleName);
        }
        public void SetDownloadGameTile(string bundleName)
        {
            if (string.IsNullOrEmpty(bundleName))
            {
                throw new ArgumentException("DownloadTileAnalytics - Argument bundleName cannot be IsNullOrEmpty", "bundleName");
            }
            var predicate = new DownloadGameTilePredicate(bundleName);
            // Throws when the bundle was never added or was already removed, so a bundle must be
            // added before it is marked.
            IDownloadGameTile tile = _items.SingleOrDefault(predicate.CheckBundleName);
            if (ReferenceEquals(null, tile))
            {
                throw new InvalidOperationException(String.Format("DownloadTileAnalytics - This bundle:{0} doenst exist in the list", bundleName));
            }

            tile.IsDownloaded = true;
        }
        public IDownloadGameTile IsGameTileDownloaded(string spriteSheetName)
        {
            if (string.IsNullOrEmpty(spriteSheetName))
            {
                throw new ArgumentException("DownloadTileAnalytics - Argument spriteSheetName cannot be IsNullOrEmpty", "spriteSheetName");
            }
            var predicate = new DownloadGameTilePredicate(spriteSheetName);
            IDownloadGameTile[] tiles = _items.Where(predicate.CheckSpriteSheetName).ToArray();
            if (tiles.Length > 0)
            {
                if (IsGameTileDownloaded(tiles))
                {
                    // Three downloaded tiles exist here, so tiles has at least three entries and
                    // tiles[1] is in range. The first tile is returned unless its GameIds is null.
                    // For example, bundles a, b and c on sheet s, all marked, return tile a; a
                    // fourth marked bundle on s makes the sum 4, and the method returns null.
                    return tiles[0].GameIds==null?tiles[1]:tiles[0];
                }
            }
            return null;
        }
        private bool IsGameTileDownloaded(IDownloadGameTile[] downloadItems)
        {
            // Counts only tiles that the caller has already filtered to one sprite sheet.
            int sum = downloadItems.Count(bundle => bundle.IsDownloaded);
            return sum == BundleNumberXGameTile;
        }

        public IDownloadGameTile[] GetItemsWithSpriteSheetName(string spriteSheetName)
        {
            var predicate = new DownloadGameTilePredicate(spriteSheetName);
            // Returns a new array, so callers can iterate it while the collection changes.
            return _items.Where(predicate.CheckSpriteSheetName).ToArray();
        }
        public override string ToString()
        {
            var sb = new StringBuilder("[DownLoadGameTileCollection]");
            foreach (var tile in _items)
            {
                sb.AppendLine(tile.ToString());
            }
            return sb.ToString();
        }

        #endregion

        #region Private Classes
        /// <summary>
        /// Carries the search string so its methods can be passed as delegates to Any, Where,
        /// SingleOrDefault and RemoveAll; comparison is ordinal and case-sensitive through string
        /// ==.
        /// </summary>
        private class DownloadGameTilePredicate
        {
            private string _stringToSearch;
            public DownloadGameTilePredicate(string stringToSearch)
            {
                _stringToSearch = stringToSearch;
            }
            public bool CheckSpriteSheetName(IDownloadGameTile downloadGameTile)
            {
                return downloadGameTile.SpriteSheetName == _stringToSearch;
            }
            public bool CheckBundleName(IDownloadGameTile downloadGameTile)
            {
                return downloadGameTile.BundleName == _stringToSearch;
            }
        }
        #endregion

    }
}
