using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Jobs;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle.Downloader
{
    /// <summary>
    /// Downloader of AssetsBundle.
    /// </summary>
    public class AssetBundleWWWDownloader : IAssetBundleDownloader
    {
        private AssetBundle _assetBundle;
        private WWW _www;
        private Hash128 _hashValue = new Hash128();

        /// <summary>
        /// The retry cap used in DownloadBundle; retries are counted in retriesFalied.
        /// </summary>
        private const int MaXRetries = 3;

        /// <summary>
        /// Downloading progress.
        /// </summary>
        public float Progress
        {
            get { return _www != null ? _www.progress : 0; }
        }

        public Hash128 HashValue {
            get { return _hashValue; }
            set { _hashValue = value; }
        }
        
        /// <summary>
        /// Load bundle on the given url.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="cache">If the bundle should be loaded and added to the cache.</param>
        /// <returns>An IPromise that resolves once the bundle is loaded</returns>
        public IPromise<AssetBundle> DownloadAssetBundle(string url, bool cache)
        {
            IPromise<AssetBundle> promise = new Promise<AssetBundle>();
            Scheduler.Instance.SubmitCoroutine(DownloadBundle(url, cache, promise, 0));
            return promise;
        }

        /// <summary>
        /// One WWW is shared per instance, so concurrent downloads on the same instance overwrite
        /// _www.
        /// </summary>
        IEnumerator DownloadBundle(string url, bool cache, IPromise<AssetBundle> promise, int retriesFalied = 0)
        {
            if (cache)
            {
                _www = WWW.LoadFromCacheOrDownload(url, HashValue);
            }
            else
            {
                _www = new WWW(url);
            }

            // This path leaves the promise neither resolved nor failed.
            if (_www == null)
            {
                DownloadErrorsReporter.Instance.ReportDownloadError(url, "GET", "_www was null");
                yield break;
            }

            yield return _www;

            // Each retry disposes the request and runs a nested DownloadBundle, which resolves or
            // fails the promise itself. This call then ends.
            while (_www.assetBundle == null)
            {
                retriesFalied++;

                // When retries are used up, the error is reported and the promise is failed.
                if (retriesFalied > MaXRetries)
                {
                    DownloadErrorsReporter.Instance.ReportDownloadError(url, "GET", "_www assetBundle was null");
                    promise.ReportFail(new System.Exception(string.Format("AssetBundle download from [{0}] failed with error: '{1}'", url, _www.error)));
                    yield break;
                }

                _www.Dispose();
                _www = null;

                yield return null;

                yield return DownloadBundle(url, cache, promise, retriesFalied);
                yield break;
            }

            // A cached load that fails is not sent to the reporter, but the promise is still
            // failed.
            if (!string.IsNullOrEmpty(_www.error) || _www.assetBundle == null)
            {
                if(!cache)
                {
                    DownloadErrorsReporter.Instance.ReportDownloadError(url, "GET", _www.error);
                }
                promise.ReportFail(new System.Exception(string.Format("AssetBundle download from [{0}] failed with error: '{1}'", url, _www.error)));
                yield break;
            }

            promise.Dispatch(_www.assetBundle);
        }
    }
}
