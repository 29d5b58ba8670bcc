/*
 * Loads an album's set tile sprites and indexes them by set asset id and image type, so views can
 * fetch a set's background or foreground sprite. LoadAssetCollection wraps the base load in its
 * own promise, which resolves only after the lookup is built, so no caller sees it resolve with an
 * empty index. A failure from the base load is passed straight to that promise.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Data;
using SelneTia.JalraTo.Data.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Views.Collectables;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Collectables.Albums
{
    public class LoadableAlbumAssetCollection : LoadableAssetCollection<Sprite>, IAlbumAssetCollection
    {
        private readonly IAlbumViewConfiguration _albumViewConfiguration;

        /// <summary>
        /// Maps each set asset id to its sprites by type; a set is added only if at least one of
        /// its sprites was found in the cache.
        /// </summary>
        private readonly IDictionary<int, Dictionary<SetImageType, Sprite>> _assetLookup =
            new Dictionary<int, Dictionary<SetImageType, Sprite>>();

        public LoadableAlbumAssetCollection(
            IAssetModel assetModel,
            IAlbumViewConfiguration albumViewConfiguration,
            bool async = true,
            bool useCache = true,
            Func<string, string> tag = null)
            : base(
                assetModel,
                albumViewConfiguration,
                async,
                useCache,
                tag)
        {
            _albumViewConfiguration = albumViewConfiguration;
        }

        public IEnumerable<Sprite> AlbumSetTiles
        {
            get { return Assets; }
        }

        public override IPromise LoadAssetCollection()
        {
            var outcome = new Promise();

            // OnAssetsLoaded must run after the base load, because it reads AssetsCache, which
            // that load fills.
            base.LoadAssetCollection()
                .Then(() => OnAssetsLoaded(outcome))
                .Fail(outcome.ReportFail);

            return outcome;
        }

        private void OnAssetsLoaded(Promise outcome)
        {
            foreach (var setTileImage in _albumViewConfiguration.SetTileImages)
            {
                var dictionaryEntry = new Dictionary<SetImageType, Sprite>();

                Sprite backgroundSprite;
                // A path that has no cached sprite leaves that image type out of the entry rather
                // than storing null.
                if (AssetsCache.TryGetValue(setTileImage.ImageAssetPath, out backgroundSprite))
                {
                    dictionaryEntry[SetImageType.Background] = backgroundSprite;
                }

                Sprite foregroundSprite;
                if (AssetsCache.TryGetValue(setTileImage.ForegroundImageAssetPath, out foregroundSprite))
                {
                    dictionaryEntry[SetImageType.Foreground] = foregroundSprite;
                }

                if (dictionaryEntry.Count > 0)
                {
                    // Indexer assignment, so a later tile with the same asset id replaces the
                    // earlier entry.
                    _assetLookup[setTileImage.AssetId] = dictionaryEntry;
                }
            }

            // Dispatched only after the loop, so callers see the complete lookup.
            outcome.Dispatch();
        }

        public Sprite GetSpriteForSet(ISet set, SetImageType type)
        {
            Dictionary<SetImageType, Sprite> typeLookup;
            Sprite value;
            if (_assetLookup.TryGetValue(set.AssetId, out typeLookup) && typeLookup.TryGetValue(type, out value))
            {
                return value;
            }

            // Reached when either the set id or the requested type is missing, whichever type was
            // asked for; the caller gets null.
            Log.Warn(this, "No background sprite with set asset id: {0}", set.AssetId);

            return null;
        }
    }
}
