/*
 * Downloads an asset bundle with UnityWebRequest inside a coroutine submitted to the Scheduler,
 * and returns the promise at once. A failed request is reported to DownloadErrorsReporter and
 * retried in a new coroutine after a 5-second wait. Once the attempt count passes MaxRetries, the
 * promise fails. The single _webrequest field is overwritten by each request, so Progress reflects
 * the most recent one.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Jobs;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Collections;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle.Downloader
{
    /// <summary>
    /// Downloader of AssetsBundle.
    /// </summary>
    public class AssetBundleExperimentalDownloader : IAssetBundleDownloader
    {
        private AssetBundle _assetBundle;
        private UnityWebRequest _webrequest;
        private Hash128 _hashValue = new Hash128();

        /// <summary>
        /// Attempts start at 0 and fail only when the count exceeds 5. Attempts 0 through 5 all
        /// retry, giving up to seven requests in total. Every failed request is reported.
        /// </summary>
        private const int MaxRetries = 5;

        public AssetBundleExperimentalDownloader()
        {
            
        }

        /// <summary>
        /// Downloading progress.
        /// </summary>
        public float Progress { get { return _webrequest != null ? _webrequest.downloadProgress : 0; } }
        
        public Hash128 HashValue {
            get { return _hashValue; }
            set { _hashValue = value; }
        }
        
        public IPromise<AssetBundle> DownloadAssetBundle(string url, bool cache)
        {
            IPromise<AssetBundle> promise = new Promise<AssetBundle>();
            Scheduler.Instance.SubmitCoroutine(DownloadBundle(url, cache, promise));
            return promise;
        }

        IEnumerator DownloadBundle(string url, bool cache, IPromise<AssetBundle> promise, int attempt = 0)
        {
            if (cache)
            {
                // The hash picks the cached version, and a CRC of 0 skips the CRC check.
                _webrequest = UnityWebRequest.GetAssetBundle(url, HashValue, 0);
            }
            else
            {
                _webrequest = UnityWebRequest.GetAssetBundle(url, 0);
            }

            // The coroutine resumes only when the request has completed or failed.
            yield return _webrequest.Send();
            
            if (_webrequest.isError)
            {
                DownloadErrorsReporter.Instance.ReportDownloadError(url, _webrequest.method, _webrequest.error);
                
                if (attempt > MaxRetries)
                {
                    promise.ReportFail(new System.Exception(url + " webrequest error on " + url + " Error " + _webrequest.error));
                }
                else
                {
                    // The retry runs as its own coroutine and this one ends. The same promise is
                    // passed along so the final attempt settles it.
                    Scheduler.Instance.SubmitCoroutine(RetryDownload(url, cache, promise, attempt));
                }
                
            }
            else if(_webrequest!=null)
            {
                DownloadHandlerAssetBundle handler = (DownloadHandlerAssetBundle)_webrequest.downloadHandler;
                if (handler != null)
                {
                    promise.Dispatch(handler.assetBundle);
                }
                else
                {
                    promise.ReportFail(new System.Exception(url + " DownloadHandlerAssetBundle is null"));
                }
                
            }
        }

        private IEnumerator RetryDownload(string url, bool cache, IPromise<AssetBundle> promise, int attempt)
        {
            // The count goes up before the wait, so the next DownloadBundle call sees the new
            // attempt number.
            attempt++;
            yield return new WaitForSeconds(5);
            Scheduler.Instance.SubmitCoroutine(DownloadBundle(url, cache, promise, attempt));
        }
    }
}
