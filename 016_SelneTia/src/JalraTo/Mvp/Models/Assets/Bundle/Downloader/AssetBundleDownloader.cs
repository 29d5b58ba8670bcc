/*
 * Downloads one asset bundle at a time, with retries and a stall timeout, and returns a promise
 * fed from one shared retry promise across all attempts. The constructor picks a backend
 * downloader from the config. DownloadAssetBundle resolves the URL, chooses between that backend
 * and a file downloader, and starts Download. Download runs a single attempt and routes its
 * success and progress into the shared retry promise; failures and stalls go to CheckRetry, which
 * disposes the request and calls Download again until the retry limit is passed. Overlapping calls
 * on one instance would share the retry count and replace the retry promise, so calls must not
 * overlap.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.JalraTo.Mvp.Models.Assets.Info;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Downloader
{
    public class AssetBundleDownloader : IDisposableAssetBundleDownloader
    {
        private IAssetBundleDownloader _assetBundleDownloader;
        private AssetBundleConfigInfo _assetBundleConfigInfo;
        private IAssetBundleDownloader _assetBundleFileDownloader;
        private IAssetBundlesMetafileManager _assetBundlesMetafileManager;
        private IAssetDownloadRetryStrategy _assetDownloadRetryStrategy;

        /// <summary>
        /// Shared by every retry of one call; each call to DownloadAssetBundle replaces it with a
        /// fresh promise.
        /// </summary>
        private IPromise<AssetBundleData> _assetBundleRetryPromise = new Promise<AssetBundleData>();

        /// <summary>
        /// Counts failed attempts of the current call. With a limit of 5, the sixth failure ends
        /// the call, which gives up to six attempts while the downloader stays the same.
        /// </summary>
        private int _retryCount = 0;
        private const int _maxRetries = 5;

        /// <summary>
        /// Promise of the attempt in flight. CheckRetry detaches its listeners, so a late result
        /// from an abandoned attempt is ignored.
        /// </summary>
        private IPromise<AssetBundleData> _bundlePromise;

        public AssetBundleDownloader(IDownloader downloaderComponent, IAssetBundlesMetafileManager assetBundlesMetafileManager, AssetBundleConfigInfo configInfo, IAssetDownloadRetryStrategy assetDownloadRetryStrategy)
        {
            _assetBundleConfigInfo = configInfo;
            _assetBundlesMetafileManager = assetBundlesMetafileManager;
            _assetBundleFileDownloader = new AssetBundleFileDownloader();
            _assetDownloadRetryStrategy = assetDownloadRetryStrategy;

            // The CoreTech backend needs a downloader component. With that type but a null
            // component, the checks fall through to the WWW backend, as they do for any other
            // type.
            if (_assetBundleConfigInfo.DownloaderType == AssetBundleDownloaderTypeEnum.CoreTechDownloader && downloaderComponent != null)
            {
                _assetBundleDownloader = new AssetBundleCTDownloader(downloaderComponent);
            }
            else if (_assetBundleConfigInfo.DownloaderType == AssetBundleDownloaderTypeEnum.WebRequest)
            {
                _assetBundleDownloader = new AssetBundleWebRequestDownloader();
            }
            else
            {
                _assetBundleDownloader = new AssetBundleWWWDownloader();
            }
        }

        public float Progress
        {
            get
            {
                return _assetBundleDownloader.Progress;
            }
        }

        public Hash128 HashValue {
            get
            {
                return _assetBundleDownloader.HashValue;
            }
            set
            {
                _assetBundleDownloader.HashValue = value;
            }
        }

        public BundleDownloadLocation Location { get; set; }

        public IPromise<AssetBundleData> DownloadAssetBundle(string url, bool cache)
        {
            IPromise<AssetBundleData> assetBundlePromise = new Promise<AssetBundleData>();

            _retryCount = 0;
            _assetBundleRetryPromise = new Promise<AssetBundleData>();

            string bundleName = _assetBundleConfigInfo.GetAssetBundleNameFromURL(url);
            // Defaults to the file downloader, used when the config reports the URL as already
            // full; otherwise the backend chosen in the constructor is used.
            IAssetBundleDownloader assetBundleDownloader = _assetBundleFileDownloader;
            bool isFullUrl = false;
            string finalUrl = _assetBundleConfigInfo.GetFullUrl(url, _assetBundlesMetafileManager, out isFullUrl);
            // Stays local for full URLs and for bundles the config reports as cached; only
            // uncached bundles become server.
            Location = BundleDownloadLocation.local;
            if (!isFullUrl)
            {
                if (!_assetBundleConfigInfo.IsBundleCached(bundleName, _assetBundlesMetafileManager))
                {
                    Location = BundleDownloadLocation.server;
                }
                assetBundleDownloader = _assetBundleDownloader;
                if (cache)
                {
                    // With caching on, the backend gets the hash recorded in the metafile for this
                    // bundle.
                    assetBundleDownloader.HashValue = _assetBundlesMetafileManager.GetHash(bundleName);
                }
            }
            AssetBundleResourceManager.AssetBundleInMemoryManager.SetDirty();

            assetBundleDownloader.Location = Location;
            // The caller's promise is settled from the shared retry promise, so retries stay
            // invisible to the caller apart from progress.
            Download(assetBundleDownloader, finalUrl, cache)
                .Then(assetBundle =>
                {
                    AssetBundleResourceManager.AssetBundleInMemoryManager.SetDirty();
                    assetBundlePromise.Dispatch(assetBundle);
                })
                .Fail(ex => assetBundlePromise.ReportFail(ex))
                    .Progress(progress => assetBundlePromise.ReportProgress(progress));

            return assetBundlePromise;
        }

        /// <summary>
        /// Starts a timeout watcher for this attempt and returns the shared retry promise, not the
        /// attempt's own promise. CheckRetry ignores the return value, because retries settle that
        /// same shared promise.
        /// </summary>
        private IPromise<AssetBundleData> Download(IAssetBundleDownloader downloader, string url, bool cache)
        {
            AssetBundleResourceManager.AssetBundleInMemoryManager.SetDirty();
            DownloadTimeoutWatcher timeoutWatcher = new DownloadTimeoutWatcher(_assetDownloadRetryStrategy, string.Format("Timeout on url: {0}", url));
            timeoutWatcher.Start();

            _bundlePromise = downloader.DownloadAssetBundle(url, cache);

            _bundlePromise
                .Then(assetBundleData =>{
                    AssetBundleResourceManager.AssetBundleInMemoryManager.SetDirty();
                    _assetBundleRetryPromise.Dispatch(assetBundleData);
                })
                .Fail(ex => CheckRetry(downloader, url, cache, ex))
                .Progress(progress =>
                    {
                        _assetBundleRetryPromise.ReportProgress(progress);
                        if (timeoutWatcher != null)
                        {
                            timeoutWatcher.ReportProgress(progress);
                            // Stalls are detected only inside progress callbacks, and only while
                            // the attempt is still pending. Clearing the watcher afterwards makes
                            // the timeout fire at most once per attempt.
                            if (timeoutWatcher.HasTimedOut && _bundlePromise.State == BasePromise.PromiseState.Pending)
                            {
                                CheckRetry(downloader, url, cache, timeoutWatcher.Exception);
                                timeoutWatcher = null;
                            }
                        }
                    });

            return _assetBundleRetryPromise;
        }

        /// <summary>
        /// Flags a stall when progress has gained less than the percentage threshold over a window
        /// of at least the time threshold. Time comes from realtimeSinceStartup, so it is not
        /// affected by Time.timeScale.
        /// </summary>
        internal class DownloadTimeoutWatcher
        {
            private float _startTime;
            private float _lastPerc;

            private readonly float _percThreshold;
            private readonly float _timeThreshold;
            private readonly string _exceptionMessage;

            internal DownloadTimeoutWatcher(float percThreshold, float timeThreshold, string exceptionMessage = "Timeout")
            {
                _percThreshold = percThreshold;
                _timeThreshold = timeThreshold;
                _exceptionMessage = exceptionMessage;
            }

            internal DownloadTimeoutWatcher(IAssetDownloadRetryStrategy assetDownloadRetryStrategy, string exceptionMessage = "Timeout") : this(assetDownloadRetryStrategy.PercThreshold, assetDownloadRetryStrategy.TimeThreshold, exceptionMessage)
            {
            }

            public Exception Exception { get; private set; }

            internal void Start()
            {
                _startTime = Time.realtimeSinceStartup;
                _lastPerc = 0;
                Exception = null;
            }

            internal void ReportProgress(float currentPerc)
            {
                // Elapsed time is measured from Start or the last check and is reset at each check.
                float deltaTime = Time.realtimeSinceStartup - _startTime;
                if (deltaTime >= _timeThreshold)
                {
                    _startTime = Time.realtimeSinceStartup;
                    // For example, with thresholds of 10 seconds and 0.05, a check at 12 seconds
                    // where progress moved from 0.28 to 0.30 gains 0.02. That is below 0.05, so
                    // Exception is set, and it stays set until Start.
                    if (currentPerc - _lastPerc < _percThreshold)
                    {
                        Exception = new System.TimeoutException(_exceptionMessage);
                    }
                    _lastPerc = currentPerc;
                }
            }

            internal bool HasTimedOut
            {
                get
                {
                    return Exception != null;
                }
            }
        }

        private void CleanBundlePromise()
        {
            if (_bundlePromise != null)
            {
                // Removing listeners stops the abandoned attempt from dispatching or reporting
                // progress into the shared retry promise.
                _bundlePromise.RemoveAllListeners();
                _bundlePromise = null;
            }
        }

        private void CheckRetry(IAssetBundleDownloader downloader, string url, bool cache, Exception exception)
        {
            CleanBundlePromise();
            _retryCount++;

            // Once the limit is passed, the request is disposed and the shared promise fails with
            // DownloadRetriesExceededException wrapping the last exception. The count is then
            // reset.
            if (_retryCount > _maxRetries)
            {
                DisposeRequest();
                AssetBundleResourceManager.AssetBundleInMemoryManager.SetDirty();
                _assetBundleRetryPromise.ReportFail(new DownloadRetriesExceededException("DownloadRetry exception " + url, exception));
                _retryCount = 0;
            }
            else
            {
                // When the failing downloader is not the current backend, such as the file
                // downloader used for full URLs, the count restarts and that downloader becomes
                // the backend for the following attempts. Otherwise the current request is
                // disposed before retrying.
                if (downloader != _assetBundleDownloader)
                {
                    _retryCount = 0;
                    _assetBundleDownloader = downloader;
                }
                else
                {
                    bool result = DisposeRequest();
                }

                Download(_assetBundleDownloader, url, cache);
            }
        }

        /// <summary>
        /// Delegates to the backend when it implements IDisposableAssetBundleDownloader and returns
        /// its answer; otherwise returns false.
        /// </summary>
        public bool DisposeRequest()
        {
            IDisposableAssetBundleDownloader downloader = _assetBundleDownloader as IDisposableAssetBundleDownloader;
            if (downloader != null)
            {
                return downloader.DisposeRequest();
            }

            return false;
        }
    }
}
