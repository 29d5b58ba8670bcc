/*
 * Downloads the platform's manifest bundle, reads the AssetBundleManifest asset from it, then
 * answers dependency and variant queries from that manifest. Download builds an
 * AssetBundleDownloader from the downloader component, metafile manager, config and retry
 * strategy, and fetches the bundle named by the config's platform name without caching. On success
 * it resolves Outcome with this object; a download failure or a missing manifest asset fails
 * Outcome instead. GetDependencies and GetAllAssetBundlesWithVariant read the loaded manifest, so
 * they may only be called after Outcome has been dispatched.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Downloader;
using SelneTia.JalraTo.Mvp.Models.Assets.Info;
using SelneTia.JalraTo.DataStrutures;

using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using System.Collections;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    /// <summary>
    /// Asset bundle manifest resource.
    /// </summary>
    public class AssetBundleManifestResource : IAssetBundleManifest
    {
        /// <summary>
        /// Set only by a successful Download and null until then.
        /// </summary>
        private AssetBundleManifest _manifest;
        private AssetBundleConfigInfo _assetBundleConfigInfo;
        private IAssetDownloadRetryStrategy _assetDownloadRetryStrategy;
        private IAssetBundleDownloader _assetBundleDownloader;
        private string[] _activeVariants = new string[0];

        public AssetBundleManifestResource(AssetBundleConfigInfo assetBundleConfigInfo, IAssetDownloadRetryStrategy assetDownloadRetryStrategy)
        {
            this._assetBundleConfigInfo = assetBundleConfigInfo;
            _assetDownloadRetryStrategy = assetDownloadRetryStrategy;
            Outcome = new Promise<IAssetBundleManifest>();
        }

        public IPromise<IAssetBundleManifest> Outcome { get; private set; }

        /// <summary>
        /// Sets the active variants.
        /// </summary>
        /// <param name="variants"></param>
        public void SetActiveVariants(string[] variants)
        {
            _activeVariants = variants;
        }

        /// <summary>
        /// Gets the dependencies of the bundle.
        /// </summary>
        /// <returns>The dependencies.</returns>
        /// <param name="bundleNameNoVariant">Bundle name no variant.</param>
        public string[] GetDependencies(string bundleNameNoVariant)
        {
            // Unity returns the recursive dependencies, named as they are stored in the manifest.
            return _manifest.GetAllDependencies(bundleNameNoVariant);
        }

        public string[] GetAllAssetBundlesWithVariant()
        {
            return _manifest.GetAllAssetBundlesWithVariant();
        }

        AssetBundleInventory BundleInventory
        {
            get
            {
                return AssetBundleInventory.Instance;
            }
        }

        /// <summary>
        /// Returns the dependencies left after dropping each one whose text contains the
        /// lower-cased name of any inventory item. For example, "ui_common.hd" is dropped when the
        /// inventory holds an item named "UI_Common". Matches are collected first and removed
        /// afterwards, so the list is not changed while it is scanned.
        /// </summary>
        private string[] FilterDependencies(string[] oldDependencies)
        {
            IEnumerable<AssetBundleDownloadInfo> listDownload = BundleInventory.Items;

            List<string> filtered = new List<string>(oldDependencies);

            List<string> delecte = new List<string>();
            for (int i = filtered.Count - 1; i >= 0; i--)
            {
                foreach (AssetBundleDownloadInfo item in listDownload)
                {
                    if (filtered[i].Contains(item.Name.ToLower()))
                    {
                        delecte.Add(filtered[i]);
                    }
                }
            }

            for (int i = 0; i < delecte.Count; i++)
            {
                filtered.Remove(delecte[i]);
            }

            return filtered.ToArray();
        }

        /// <summary>
        /// Gets the bundle with variant.
        /// </summary>
        /// <returns>The bundle with variant.</returns>
        /// <param name="bundleNameNoVariant">Bundle name no variant.</param>
        public string RemapVariantName(string bundleNameNoVariant)
        {
            // Delegates to the static resource manager; the manifest held here is not consulted.
            return AssetBundleResourceManager.GetBundleWitVariant(bundleNameNoVariant);
        }

        /// <summary>
        /// Downloads the manifest.
        /// </summary>
        public void Download(IDownloader downloaderComponent, IAssetBundlesMetafileManager assetBundlesMetafileManager)
        {
            _assetBundleDownloader = new AssetBundleDownloader(downloaderComponent, assetBundlesMetafileManager, _assetBundleConfigInfo, _assetDownloadRetryStrategy);

            // The manifest bundle is named after the platform, so the platform name is the URL
            // passed on, with caching off.
            var url = _assetBundleConfigInfo.PlatformName;//asset bundle name
            var request = _assetBundleDownloader.DownloadAssetBundle(url, false);

            request.Then(assetBundleData =>
            {
                // Unity stores the manifest under the fixed asset name "AssetBundleManifest".
                _manifest = (AssetBundleManifest)assetBundleData.AssetBundle.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest));
                if (_manifest == null)
                {
                    Log.Error(this, "Manifest not found: " + url);
                    assetBundleData.AssetBundle.Unload(false);
                    Outcome.ReportFail(new Exception("Manifest not found: " + url));
                    return;
                }
                // Unloading with false frees the bundle but keeps the objects already loaded from
                // it, so _manifest stays usable.
                assetBundleData.AssetBundle.Unload(false);
                // Outcome is dispatched only when the manifest was found.
                Outcome.Dispatch(this);
                Log.Info(this, "{0} manifest downloaded.", url);
            }).Fail(exception =>
            {
                Log.Error(this, exception.Message);
                Outcome.ReportFail(exception);
            });
        }
    }
}
