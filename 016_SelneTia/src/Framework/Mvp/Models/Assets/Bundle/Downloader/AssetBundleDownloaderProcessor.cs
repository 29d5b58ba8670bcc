/*
 * Queues asset bundle downloads and keeps at most three running at once, starting queued bundles
 * in free slots as earlier ones finish or fail. Add queues a bundle or starts it at once,
 * CheckToProcess works out the free slots, and ProcessDownload moves bundles from the front of the
 * queue into the in-download list and starts them. The outcome callbacks set in DownloadBundle
 * update the shared cacher state and refill the slots, and that per-name state keeps a bundle from
 * being started twice.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle.Downloader
{
    // The bundles it queues are JalraTo's (its one user is JalraTo's AssetBundleResourceManager); the
    // Framework copies of these names in the enclosing namespace would otherwise win.
    using IAssetBundle = SelneTia.JalraTo.Mvp.Models.Assets.Bundle.IAssetBundle;
    using AssetBundleResourceManager = SelneTia.JalraTo.Mvp.Models.Assets.Bundle.AssetBundleResourceManager;

    public class AssetBundleDownloaderProcessor
    {
        private IDownloader _downloaderComponent;
        private IAssetBundlesMetafileManager _assetBundlesMetafileManager;
        private bool _cached;

        /// <summary>
        /// Waiting bundles in first-in, first-out order; only these are held back by the
        /// concurrency cap.
        /// </summary>
        private List<IAssetBundle> _bundlesToDownload = new List<IAssetBundle>();
        /// <summary>
        /// Bundles counted against the cap; a slot is freed when their outcome succeeds or fails.
        /// </summary>
        private List<IAssetBundle> _bundlesInDownload = new List<IAssetBundle>();

        private AssetBundleCacher _assetBundleCacher;

        // Maximum number of different urls to download at the same time
        private int _maxNumberOfConcurrentDownload = 3;

        public AssetBundleDownloaderProcessor(AssetBundleCacher assetBundleCacher, IDownloader downloaderComponent, IAssetBundlesMetafileManager assetBundlesMetafileManager, bool CacheEnabled)
        {
            _assetBundleCacher = assetBundleCacher;
            _downloaderComponent = downloaderComponent;
            _assetBundlesMetafileManager = assetBundlesMetafileManager;
            _cached = CacheEnabled;
        }

        public void Add(IAssetBundle bundle)
        {
            if (!_bundlesToDownload.Contains(bundle))
            {
                // Bundles whose name contains "shared" skip the queue and start at once without
                // entering the in-download list, so they never count against the cap.
                if (bundle.NameNoVariant.Contains("shared"))
                {
                    DownloadBundle(bundle);
                }
                else
                {
                    _bundlesToDownload.Add(bundle);    
                }

                CheckToProcess();
            }
        }

        private void CheckToProcess()
        {
            //process downloads
            if (_bundlesToDownload.Count > 0 && _bundlesInDownload.Count < _maxNumberOfConcurrentDownload)
            {
                ProcessDownload(_maxNumberOfConcurrentDownload - _bundlesInDownload.Count);
            }
        }
        
        public void DownloadBundle(IAssetBundle bundle)
        {
            AssetBundleDownloadState state = _assetBundleCacher.GetState(bundle.NameNoVariant);
            // Bundles already in progress or completed are skipped; Aborted or any other state
            // lets a failed bundle be started again.
            if (state!= AssetBundleDownloadState.InDownload && state!= AssetBundleDownloadState.Completed)
            {
                AssetBundleResourceManager.AssetBundleInMemoryManager.SetDirty();
                // The callbacks are attached before the state is set and the download begins, so
                // they are in place whatever the outcome is.
                bundle.Outcome.Then((bundleDone) =>
                {
                    BundleProcessed(bundle);
                }).Fail((exception) =>
                {
                    // Marking the bundle Aborted frees its name for a later retry, and removing it
                    // frees its slot for the next queued bundle.
                    _assetBundleCacher.SetState(bundle.NameNoVariant, AssetBundleDownloadState.Aborted);
                    _bundlesInDownload.Remove(bundle);
                    CheckToProcess();
                });

                _assetBundleCacher.SetState(bundle.NameNoVariant, AssetBundleDownloadState.InDownload);
                bundle.Download(_downloaderComponent, _assetBundlesMetafileManager, _cached);
            }
        }

        private void ProcessDownload(int num)
        {
            // Example: with 1 in download and 5 queued, num is 2, so the first two queued bundles
            // start; a negative or oversized num is clamped to 0 or to the queue length.
            int countToDownload = Mathf.Clamp(num, 0, _bundlesToDownload.Count);
            if (countToDownload > 0)
            {
                List<IAssetBundle> toDownload = _bundlesToDownload.GetRange(0, countToDownload);

                foreach (var bundle in toDownload)
                {
                    // Completed bundles are not counted as in download; DownloadBundle then skips
                    // them too, so they simply leave the queue.
                    if (_assetBundleCacher.GetState(bundle.NameNoVariant) != AssetBundleDownloadState.Completed)
                    {
                        _bundlesInDownload.Add(bundle);
                    }
                    DownloadBundle(bundle);
                }
                // The started bundles are taken off the queue only after all of them have been
                // started.
                _bundlesToDownload.RemoveRange(0, countToDownload);
            }
        }

        private void BundleProcessed(IAssetBundle bundle)
        {
            AssetBundleResourceManager.AssetBundleInMemoryManager.SetDirty();

            _assetBundleCacher.SetState(bundle.NameNoVariant, AssetBundleDownloadState.Completed);

            if (_bundlesInDownload.Contains(bundle))
            {
                _bundlesInDownload.Remove(bundle);
            }

            CheckToProcess();
        }
    }
}
