/*
 * Fetches asset bundles through an injected downloader and returns them as AssetBundleData. The
 * base class keeps the bundle hash and download location, and maps a bundle to a coroutine group:
 * AppGroup when it is local or already cached for its url and hash, Download otherwise.
 * DownloadAssetBundle builds a Unity bundle handler, starts the download and settles its own
 * promise from the downloader's callbacks. HashValue must be set before a cached download, since
 * the handler reads it then.
 */
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using System;
using UnityEngine;
using UnityEngine.Networking;
using Log = SelneTia.CyleBex.Core.Logging.Log;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Downloader
{
    public class AssetBundleBundleBaseDownloader
    {
        protected Hash128 _hashValue = new Hash128();

        public AssetBundleBundleBaseDownloader()
        {
        }

        public Hash128 HashValue
        {
            get { return _hashValue; }
            set { _hashValue = value; }
        }

        public BundleDownloadLocation Location { get; set; }

        /// <summary>
        /// Only the location and the cache check decide the group; a remote bundle not cached under
        /// this url and hash stays in Download.
        /// </summary>
        protected CoroutineScheduler.CoroutineGroupType GetDownloadGroup(string url, Hash128 hash)
        {
            CoroutineScheduler.CoroutineGroupType groupType = CoroutineScheduler.CoroutineGroupType.Download;

            // A local location short-circuits the cache lookup.
            if (Location == BundleDownloadLocation.local || CacheUtility.IsCachedByURL(url, hash))
            {
                /// highest priority for bundle that is cached or local
                groupType = CoroutineScheduler.CoroutineGroupType.AppGroup;
            }

            return groupType;
        }
    }

    /// <summary>
    /// Asset bundle downloader using unity downloadhandler.
    /// </summary>
    public class AssetBundleCTDownloader : AssetBundleBundleBaseDownloader, IAssetBundleDownloader
    {
        private readonly IDownloader _downloaderComponent;
        /// <summary>
        /// Last fraction reported by a download on this instance; 0 until the first report, and not
        /// reset when a new download starts.
        /// </summary>
        private float _progress;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetBundleCTDownloader"/> class.
        /// </summary>
        /// <param name="downloader">Downloader.</param>
        public AssetBundleCTDownloader(IDownloader downloader)
        {
            _downloaderComponent = downloader;
        }

        /// <summary>
        /// Gets the progress.
        /// </summary>
        /// <value>The progress.</value>
        public float Progress
        {
            get
            {
                return _progress;
            }
        }

        /// <summary>
        /// Downloads the asset buindle.
        /// </summary>
        /// <param name="url">URL.</param>
        /// <param name="cache">Whether to use the cache.</param>
        public IPromise<AssetBundleData> DownloadAssetBundle(string url, bool cache)
        {
            IPromise<AssetBundleData> promise = new Promise<AssetBundleData>();

            DownloadHandlerAssetBundle handler = null;

            // With cache set, Unity looks the bundle up in its cache by url and HashValue; the
            // final 0 is the CRC, which Unity then does not check.
            if (cache)
            {
                handler = new DownloadHandlerAssetBundle(url, HashValue, 0);
            }
            else
            {
                handler = new DownloadHandlerAssetBundle(url, 0);
            }

            // The in-memory manager is marked dirty when the download starts and again on success,
            // but not on failure.
            AssetBundleResourceManager.AssetBundleInMemoryManager.SetDirty();

            _downloaderComponent.Download(url, handler)
                .Then(download =>
                {
                    AssetBundleResourceManager.AssetBundleInMemoryManager.SetDirty();
                    var assetBundleDownloadHandler = (DownloadHandlerAssetBundle)download.Handler;

                    AssetBundleData data = new AssetBundleData();
                    data.AssetBundle = assetBundleDownloadHandler.assetBundle;
                    // Location holds the requested url, not a file path.
                    data.Location = url;
                    promise.Dispatch(data);
                })
                .Fail(exception => {
                    // Only DownloadException failures go to the error reporter with their url;
                    // every failure still fails the returned promise.
                    var dexception = exception as DownloadException;
                    if (dexception != null)
                    {
                        DownloadErrorsReporter.Instance.ReportDownloadError(dexception.Download.Url, "GET", dexception.StackTrace);
                    }
                    promise.ReportFail(exception);
                })
                .Progress(progress => {
                    _progress = progress;
                    promise.ReportProgress(progress);
                });

            // Returned at once; it settles later through the callbacks above.
            return promise;
        }
    }

    /// <summary>
    /// Bridge existing download code to supply asset bundle to asset bunlde management code. 
    /// </summary>
    public class AssetBundleData
    {
        /// <summary>
        /// May be null; Unload then does nothing.
        /// </summary>
        public AssetBundle AssetBundle;

        public string Location;

        public AssetBundleData()
        {
        }

        public AssetBundleData(AssetBundle bundle)
        {
            AssetBundle = bundle;
        }

        /// <summary>
        /// Passing true also destroys the objects already loaded from the bundle, as Unity's
        /// AssetBundle.Unload does.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (AssetBundle != null)
            {
                AssetBundle.Unload(unloadAllLoadedObjects);
            }
        }
    }

}
