/*
 * Contracts for fetching an asset bundle by URL, with a flag for caching, as a promise of
 * AssetBundleData, plus progress, a Unity Hash128 and a local-or-server location.
 */
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Downloader
{
    public interface IAssetBundleDownloader
    {
        IPromise<AssetBundleData> DownloadAssetBundle(string url, bool cache);
        float Progress { get; }
        Hash128 HashValue { get; set; }
        BundleDownloadLocation Location { get; set; }
    }

    /// <summary>
    /// Adds DisposeRequest, which reports its outcome as a bool.
    /// </summary>
    public interface IDisposableAssetBundleDownloader : IAssetBundleDownloader
    {
        bool DisposeRequest();
    }
}
