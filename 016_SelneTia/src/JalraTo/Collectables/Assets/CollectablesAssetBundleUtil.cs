/*
 * Works out which asset bundle names the collectables screens need, checks them against the asset
 * model's downloaded-and-updated state, and starts downloads for them. Fixed groupings (views,
 * boxes, trading) map to constant name lists, while the home screen, album and set bundles are
 * built from the current season, album and set asset ids plus the texture variant. The check
 * methods collect every missing name into an optional caller list. The download methods put bundle
 * loads into an AssetBundleGroup and forward its outcome to a new promise they return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using UnityEngine;

namespace SelneTia.JalraTo.Collectables.Assets
{
    public class CollectablesAssetBundleUtil
    {
        private const string CollectablesShared = "collectables_shared";
        private const string CollectablesSharedAtlas = "collectables_shared_atlas";
        private const string CollectablesViews = "collectables_views";
        private const string CollectablesBoxes = "collectables_boxes";


        /// <summary>
        /// collectables_shared is in both the box and view lists, so asking for both groupings
        /// yields it twice; the grouping methods do not remove duplicates.
        /// </summary>
        private static readonly string[] BoxBundles = new[]
        {
            CollectablesShared,
            CollectablesBoxes
        };

        private static readonly string[] ViewBundles = new[]
        {
            CollectablesShared,
            CollectablesViews
        };

        /// <summary>
        /// Empty, so the Trading grouping adds no bundle names.
        /// </summary>
        private static readonly string[] TradingBundles = new string[]
        {
        };

        private readonly IAssetModel _assetModel;
        private readonly ICashmanCollectablesModel _collectablesModel;

        public CollectablesAssetBundleUtil(IAssetModel assetModel, ICashmanCollectablesModel collectablesModel)
        {
            _assetModel = assetModel;
            _collectablesModel = collectablesModel;
        }

        /// <summary>
        /// Home screen bundles are only named when this is true; otherwise that grouping is empty.
        /// </summary>
        private bool IsSeasonConfiguredWithAlbum
        {
            get { return _collectablesModel.Season.IsConfigured && _collectablesModel.HasCurrentAlbum; }
        }

        private string[] GetHomeScreenBundles()
        {
            if (IsSeasonConfiguredWithAlbum)
            {
                // Falls back to the season's first album when the current album's value is null.
                var collectablesModelCurrentAlbum = _collectablesModel.CurrentAlbum.Value ?? _collectablesModel.Season.Albums.FirstOrDefault();
                var bundles = CollectablesAssetBundleReferenceUtil.GetBundleNameForAlbumBundle(_collectablesModel.Season.AssetId,
                    collectablesModelCurrentAlbum.AssetId,
                    _assetModel.GetTextureVariant());
                return bundles;
            }

            return new string[0];
        }

        /// <summary>
        /// Unknown grouping values throw ArgumentOutOfRangeException rather than yielding nothing.
        /// </summary>
        private IEnumerable<string> GetBundlesForGrouping(CollectablesAssetBundleGrouping assetBundleGrouping)
        {
            IEnumerable<string> bundles = null;
            switch (assetBundleGrouping)
            {
                case CollectablesAssetBundleGrouping.Views:
                    bundles = ViewBundles;
                    break;
                case CollectablesAssetBundleGrouping.Boxes:
                    bundles = BoxBundles;
                    break;
                case CollectablesAssetBundleGrouping.HomeScreen:
                    bundles = GetHomeScreenBundles();
                    break;
                case CollectablesAssetBundleGrouping.Trading:
                    bundles = TradingBundles;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("assetBundleGrouping", assetBundleGrouping, null);
            }
            return bundles;
        }

        /// <summary>
        /// The null check runs at call time, but SelectMany is lazy, so the home screen names are
        /// computed each time the result is enumerated, from the model state at that moment.
        /// </summary>
        public IEnumerable<string> GetBundlesForGroupings(params CollectablesAssetBundleGrouping[] assetBundleGroupings)
        {
            if (assetBundleGroupings == null)
            {
                throw new ArgumentNullException("assetBundleGroupings");
            }
            return assetBundleGroupings.SelectMany(GetBundlesForGrouping);
        }

        /// <summary>
        /// Names of missing bundles are appended to missingBundleNames; the list is not cleared
        /// first.
        /// </summary>
        public bool HasCollectablesAssetBundles(List<string> missingBundleNames, params CollectablesAssetBundleGrouping[] assetBundleGrouping)
        {
            var bundles = assetBundleGrouping.SelectMany(GetBundlesForGrouping);
            return AreAssetBundlesDownloadedAndUpdated(bundles, missingBundleNames);
        }

        /// <summary>
        /// Bundles that are already downloaded and updated are skipped. The returned promise
        /// forwards only success and failure; unlike DownloadBundles it does not forward progress.
        /// </summary>
        public IPromise DownloadMissingBundles(params CollectablesAssetBundleGrouping[] assetBundleGrouping)
        {
            var outcome = new Promise();

            var assetBundleGroup = new AssetBundleGroup();

            IEnumerable<string> bundleNames = assetBundleGrouping.SelectMany(GetBundlesForGrouping);
            foreach (var bundleName in bundleNames)
            {
                if (_assetModel.IsBundleDownloadedAndUpdated(bundleName))
                {
                    continue;
                }

                var fileSize = _assetModel.GetAssetBundleFileSize(bundleName);
                UnityEngine.Debug.LogFormat("Requesting bundle {0} > size: {1}", bundleName, fileSize);

                assetBundleGroup.Add(_assetModel.LoadBundle(bundleName), fileSize, bundleName);
            }

            // Init is called even when every bundle was skipped and the group is empty.
            assetBundleGroup.Init();

            assetBundleGroup.Outcome
                .Then(data => { outcome.Dispatch(); })
                .Fail(outcome.ReportFail);

            return outcome;
        }

        /// <summary>
        /// Loads every name given, without checking whether it is already downloaded. Callers that
        /// want only missing bundles must filter first, as DownloadMissingSetAssetBundles does.
        /// </summary>
        public IPromise DownloadBundles(IEnumerable<string> bundleNames)
        {
            var outcome = new Promise();

            // An empty input resolves the promise at once, with no AssetBundleGroup created.
            if (!bundleNames.Any())
            {
                outcome.Dispatch();
                return outcome;
            }

            var assetBundleGroup = new AssetBundleGroup();

            foreach (var bundleName in bundleNames)
            {
                var fileSize = _assetModel.GetAssetBundleFileSize(bundleName);

                assetBundleGroup.Add(_assetModel.LoadBundle(bundleName), fileSize, bundleName);
            }

            assetBundleGroup.Init();

            assetBundleGroup.Outcome
                .Then(data => { outcome.Dispatch(); })
                .Progress(outcome.ReportProgress)
                .Fail(outcome.ReportFail);

            return outcome;
        }

        public bool HasSetAssetBundles(ISet set, bool includeBackgrounds, List<string> missingBundleNames = null)
        {
            var bundles = GetBundleNamesForSet(set, includeBackgrounds);
            return AreAssetBundlesDownloadedAndUpdated(bundles, missingBundleNames);
        }

        /// <summary>
        /// Keeps looping after the first miss so that every missing name reaches the list. An empty
        /// sequence returns true.
        /// </summary>
        private bool AreAssetBundlesDownloadedAndUpdated(IEnumerable<string> bundles, List<string> missingBundleNames = null)
        {
            var isPresent = true;
            foreach (var bundleName in bundles)
            {
                if (!_assetModel.IsBundleDownloadedAndUpdated(bundleName))
                {
                    isPresent = false;
                    if (missingBundleNames != null)
                    {
                        missingBundleNames.Add(bundleName);
                    }
                }
            }

            return isPresent;
        }

        public IEnumerable<string> GetBundleNamesForSets(IEnumerable<ISet> sets, bool includeBackgrounds, bool includeTextureVariant = true)
        {
            return sets.SelectMany(set => { return GetBundleNamesForSet(set, includeBackgrounds, includeTextureVariant); });
        }

        /// <summary>
        /// Asks the reference util for names once per SetAssetBundleType value. With
        /// includeBackgrounds false, BackgroundSprites is removed, so an enum of N values gives N-1
        /// requests.
        /// </summary>
        public IEnumerable<string> GetBundleNamesForSet(ISet set, bool includeBackgrounds, bool includeTextureVariant = true)
        {
            var setBundleTypes = CSharpExtensions.GetEnumValues<CollectablesAssetBundleReferenceUtil.SetAssetBundleType>().ToList();

            if (!includeBackgrounds)
            {
                setBundleTypes.Remove(CollectablesAssetBundleReferenceUtil.SetAssetBundleType.BackgroundSprites);
            }

            var currentSeasonAssetId = _collectablesModel.Season.AssetId;

            IAlbum album;
            if (!_collectablesModel.TryGetParentAlbum(set, out album))
            {
                // Returns an empty sequence for a set with no parent album.
                return new string[0];
            }

            var setAssetId = set.AssetId;
            // With includeTextureVariant false, string.Empty is passed in place of the asset
            // model's texture variant.
            var textureVariant = !includeTextureVariant ? string.Empty : _assetModel.GetTextureVariant();

            // ToArray fixes the result at call time, unlike the lazy grouping methods.
            return setBundleTypes
                .SelectMany(setBundleType =>
                {
                    return CollectablesAssetBundleReferenceUtil.GetBundleNameForSetBundleType(currentSeasonAssetId,
                        album.AssetId, setAssetId, setBundleType, textureVariant);
                })
                .ToArray();
        }

        /// <summary>
        /// Checks every set bundle of every album, backgrounds and texture variant included, and
        /// downloads only the missing ones. If none are missing, DownloadBundles resolves at once.
        /// </summary>
        public IPromise DownloadMissingSetAssetBundles(int? prioritiseAlbumId = null)
        {
            var albumsByPriorityOrder = _collectablesModel.Albums.ToList();

            // push the specified album first.
            if (albumsByPriorityOrder.Count > 1 && prioritiseAlbumId.HasValue)
            {
                // Moves the matching album to the front. For albums [1, 2, 3] and
                // prioritiseAlbumId 3 the order becomes [3, 1, 2]. No match, or a single album,
                // leaves the order unchanged.
                var priorityAlbum = albumsByPriorityOrder.FirstOrDefault(album => { return (album.Id == prioritiseAlbumId) && prioritiseAlbumId.HasValue; });
                if (priorityAlbum != null)
                {
                    albumsByPriorityOrder.Remove(priorityAlbum);
                    albumsByPriorityOrder.Insert(0, priorityAlbum);
                }
            }

            // Each album is enumerated as its sets. Distinct keeps the first occurrence, so the
            // priority album's names stay at the front of the list.
            var bundleNamesToCheck = albumsByPriorityOrder
                .SelectMany(album => album, (album, set) => new { album, set })
                .SelectMany(a => GetBundleNamesForSet(a.set, true, true), (a, bundleName) => bundleName).Distinct();

            // ToArray takes the missing set once, so DownloadBundles' Any and foreach see the same
            // names.
            var missingBundles = bundleNamesToCheck.Where(bundleName => !_assetModel.IsBundleDownloadedAndUpdated(bundleName))
                .ToArray();

            return DownloadBundles(missingBundles);
        }

        /// <summary>
        /// Names are not de-duplicated across albums.
        /// </summary>
        public IEnumerable<string> GetAllAlbumAndSetBundles(IEnumerable<IAlbum> albums)
        {
            return albums.SelectMany(album => GetBundlesForAlbum(album, true));
        }

        /// <summary>
        /// Album bundle names come first, then the album's set bundle names if includeSets is true.
        /// </summary>
        public IEnumerable<string> GetBundlesForAlbum(IAlbum album, bool includeSets)
        {
            // An unconfigured season yields no names, even for the album bundle.
            if (!_collectablesModel.Season.IsConfigured)
            {
                return new string[0];
            }
            var bundleNames = new List<string>();

            bundleNames.AddRange(CollectablesAssetBundleReferenceUtil.GetBundleNameForAlbumBundle(_collectablesModel.Season.AssetId,
                album.AssetId,
                _assetModel.GetTextureVariant()));

            if (includeSets)
            {
                bundleNames.AddRange(GetAllSetBundlesInAlbum(album));
            }
            return bundleNames;
        }

        /// <summary>
        /// Duplicates across sets of the album are removed.
        /// </summary>
        public IEnumerable<string> GetAllSetBundlesInAlbum(IAlbum album)
        {
            return album.SelectMany(set => GetBundleNamesForSet(set, true, true)).Distinct();
        }
    }
}
