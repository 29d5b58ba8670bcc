/*
 * Forwards each IAssetBundleManifest member unchanged to an AssetBundleManifestResource that the
 * constructor creates. Callers therefore get that resource's Outcome, bundle list, dependency
 * lookup, variant handling and download behaviour.
 */
using SelneTia.JalraTo.Mvp.Models.Assets.Info;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using UnityEngine;
using UnityEngine.Networking;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class AssetBundleManifestProxyResource : IAssetBundleManifest
    {
        IAssetBundleManifest _manifestResource;

        /// <summary>
        /// The inner resource is built from configInfo and the retry strategy.
        /// </summary>
        public AssetBundleManifestProxyResource(AssetBundleConfigInfo infoConfig, AssetBundleConfigInfo configInfo, IAssetDownloadRetryStrategy assetDownloadRetryStrategy)
        {
            _manifestResource = new AssetBundleManifestResource(configInfo, assetDownloadRetryStrategy);
        }

        public IPromise<IAssetBundleManifest> Outcome
        {
            get { return _manifestResource.Outcome; }
        }

        public string[] GetAllAssetBundlesWithVariant()
        {
            return _manifestResource.GetAllAssetBundlesWithVariant();
        }

        public string[] GetDependencies(string bundleNameNoVariant)
        {
            return _manifestResource.GetDependencies(bundleNameNoVariant);
        }

        public void SetActiveVariants(string[] variants)
        {
            _manifestResource.SetActiveVariants(variants);
        }

        public string RemapVariantName(string bundleName)
        {
            return _manifestResource.RemapVariantName(bundleName);
        }

        /// <summary>
        /// Does no work of its own. The inner resource performs the download with the given
        /// downloader and metafile manager.
        /// </summary>
        public void Download(IDownloader downloaderComponent, IAssetBundlesMetafileManager assetBundlesMetafileManager)
        {
            _manifestResource.Download(downloaderComponent, assetBundlesMetafileManager);
        }
    }
}
