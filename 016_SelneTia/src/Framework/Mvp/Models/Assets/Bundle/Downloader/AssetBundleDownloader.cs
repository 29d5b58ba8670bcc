/*
 * Chooses one concrete bundle downloader when it is constructed and forwards Progress, HashValue
 * and DownloadAssetBundle to it. The choice cannot change afterwards. Create a new instance to
 * switch implementations.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using UnityEngine;
using UnityEngine.Networking;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle.Downloader
{
    /// <summary>
    /// Downloader of AssetsBundle.
    /// </summary>
    public class AssetBundleDownloader : IAssetBundleDownloader
    {
        private IAssetBundleDownloader _assetBundleDownloader;

        public AssetBundleDownloader(IDownloader downloaderComponent, AssetBundleConfigInfo.AssetBundleDownloaderType downloaderType)
        {
            // CoreTechDownloader is used only when a component is supplied. CoreTechDownloader
            // with a null component is not ExperimentalNetwork, so it falls through to
            // AssetBundleWWWDownloader.
            if (downloaderType == AssetBundleConfigInfo.AssetBundleDownloaderType.CoreTechDownloader && downloaderComponent!=null)
            {
                _assetBundleDownloader = new AssetBundleCTDownloader(downloaderComponent);
            }
            else if (downloaderType == AssetBundleConfigInfo.AssetBundleDownloaderType.ExperimentalNetwork)
            {
                _assetBundleDownloader = new AssetBundleExperimentalDownloader();
            }
            else
            {
                _assetBundleDownloader = new AssetBundleWWWDownloader();
            }
        }

        /// <summary>
        /// Downloading progress.
        /// </summary>
        public float Progress { get { return _assetBundleDownloader.Progress; } }

        /// <summary>
        /// Set this before a cached DownloadAssetBundle call, because the inner downloader reads
        /// its hash when the request is built.
        /// </summary>
        public Hash128 HashValue {
            get { return _assetBundleDownloader.HashValue; }
            set { _assetBundleDownloader.HashValue = value; }
        }

        public IPromise<AssetBundle> DownloadAssetBundle(string url, bool cache)
        {
            return _assetBundleDownloader.DownloadAssetBundle(url, cache);
        }

    }
}
