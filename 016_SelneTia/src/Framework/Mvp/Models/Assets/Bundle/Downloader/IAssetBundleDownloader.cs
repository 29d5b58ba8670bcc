/*
 * Downloads an asset bundle from a URL as a promise, optionally cached, with progress and a
 * settable Hash128.
 */
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle.Downloader
{
    public interface IAssetBundleDownloader
    {
        IPromise<AssetBundle> DownloadAssetBundle(string url, bool cache);

        float Progress { get; }
        Hash128 HashValue { get; set; }
    }
}
