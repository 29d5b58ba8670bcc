/*
 * Wraps an AssetBundleManifestResource and passes every manifest call to it, so callers work only
 * through the IAssetBundleManifest interface. The constructor picks the address the manifest is
 * fetched from and applies the config. Outcome, the hash and dependency lookups, variant remapping
 * and Download all go straight to the inner resource.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
    public class AssetBundleManifestProxyResource : IAssetBundleManifest
    {
        private IAssetBundleManifest _manifestResource;

        public AssetBundleManifestProxyResource(AssetBundleConfigInfo infoConfig, AssetBundleNetworkInfo networkInfo)
        {
            // The manifest URL is the network info's base URL, a slash and then the platform name.
            // The base URL is read once here, so later URL changes do not move a manifest that
            // already exists.
            _manifestResource = new AssetBundleManifestResource(networkInfo.AssetBundlebaseURL+"/"+AssetUtility.GetPlatformName());
            this.Setup(infoConfig);
        }

        public IPromise<IAssetBundleManifest> Outcome
        {
            get { return _manifestResource.Outcome; }
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            return _manifestResource.GetAssetBundleHash(assetBundleName);
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            return _manifestResource.GetAllDependencies(assetBundleName);
        }

        public void SetActiveVariants(string[] variants)
        {
            _manifestResource.SetActiveVariants(variants);
        }

        public string RemapVariantName(string assetBundleName)
        {
            return _manifestResource.RemapVariantName(assetBundleName);
        }

        public void Download(IDownloader downloaderComponent)
        {
            _manifestResource.Download(downloaderComponent);
        }

        public void Setup(AssetBundleConfigInfo config)
        {
            _manifestResource.Setup(config);
        }
    }
}
