/*
 * Downloads an asset bundle with UnityWebRequest in a scheduled coroutine. It polls progress into
 * the returned promise and then resolves the promise with the bundle and url, or fails it through
 * ReportErrorDownload, which also logs to the shared DownloadErrorsReporter. The enumerator and
 * the scheduler's coroutine are kept so that DisposeRequest can stop an unfinished download.
 * _sendComplete marks the end of polling, after which DisposeRequest leaves the coroutine alone.
 * The request is disposed and cleared at the end of every outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Utilities;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Models.Assets.Downloader;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using UnityEngine;
using UnityEngine.Networking;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Downloader
{
    public class AssetBundleWebRequestDownloader : AssetBundleBundleBaseDownloader, IDisposableAssetBundleDownloader
    {
        private AssetBundle _assetBundle;
        private UnityWebRequest _webrequest;
        /// <summary>
        /// Seconds between progress reports while the request runs.
        /// </summary>
        private const float _loopingTime = 0.2f;

        /// <summary>
        /// Response codes taken as success; any other code, such as 404, fails the download even
        /// without a network error.
        /// </summary>
        private List<long> ignoreErrorCode = new List<long>()
        {
            0,
            200
        };
        
        private bool _sendComplete = false;

        private IEnumerator _activeBundleDownload;
        private IEnumerator _activeScheduledCoroutine;

        public float Progress
        {
            get
            {
                if (_webrequest != null)
                {
                    return _webrequest.downloadProgress;
                }
                return 0;
            }
        }

        public IPromise<AssetBundleData> DownloadAssetBundle(string url, bool cache)
        {
            IPromise<AssetBundleData> promise = new Promise<AssetBundleData>();

            _activeBundleDownload = DownloadBundle(url, cache, promise);

            _activeScheduledCoroutine = SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(_activeBundleDownload, GetDownloadGroup(url, HashValue));

            return promise;
        }

        private IEnumerator DownloadBundle(string url, bool cache, IPromise<AssetBundleData> promise)
        {
            yield return new WaitForEndOfFrame();

            if (cache)
            {
                CachedAssetBundle cache_aux = CacheUtility.GetCachedAssetBundleByURL(url, HashValue);
                // A CRC of 0 skips the CRC check; the cached entry is looked up from the url and
                // HashValue.
                _webrequest = UnityWebRequest.GetAssetBundle(url, cache_aux, 0);
            }
            else
            {
                _webrequest = UnityWebRequest.GetAssetBundle(url);
                NetworkUtility.SetNoCachedOption(_webrequest);
            }

            _webrequest.Send();

            // Polls every 0.2 seconds and reports progress until the request is done, hits a
            // network error or has been cleared by DisposeRequest.
            if (!_webrequest.isDone)
            {
                var waitForEndOfFrameYieldInstruction = new WaitForSeconds(_loopingTime);
                do
                {
                    promise.ReportProgress(Progress);
                    yield return waitForEndOfFrameYieldInstruction;
                } while (_webrequest != null && !_webrequest.isDone && !_webrequest.isNetworkError);
            }
            else
            {
                // A request that is already done right after Send reports full progress and waits
                // one frame.
                promise.ReportProgress(1);
                yield return new WaitForEndOfFrame();
            }

            // From here on, DisposeRequest no longer stops the coroutine or disposes the request.
            _sendComplete = true;

            if (_webrequest == null)
            {
                var errorMessage =
                    string.Format("AssetBundleWebRequestDownloader is null url:{0}", url);
                ReportErrorDownload(promise, url, "WebRequest is null", errorMessage);
                
            }
            else if (_webrequest.isNetworkError) 
            {
                var errorMessage =
                    string.Format("AssetBundleWebRequestDownloader is error:{0} url:{1}", _webrequest.error, url);
                ReportErrorDownload(promise, url, _webrequest.method, errorMessage);    
            }
            else if (!ignoreErrorCode.Contains(_webrequest.responseCode))
            {
                var errorMessage =
                    string.Format("AssetBundleWebRequestDownloader is error:{0} code:{1} url:{2}", _webrequest.error, _webrequest.responseCode, url);
                    
                ReportErrorDownload(promise, url, _webrequest.method, errorMessage);
            }
            else
            {
                var assetBundle = (DownloadHandlerAssetBundle)_webrequest.downloadHandler;
                AssetBundle part;
                
                // The assignment inside the test uses Unity's object truth check, which is false
                // for a null or destroyed bundle.
                if (assetBundle != null && (part = assetBundle.assetBundle)) 
                {
                    AssetBundleResourceManager.AssetBundleInMemoryManager.SetDirty();

                    AssetBundleData data = new AssetBundleData(assetBundle.assetBundle)
                    {
                        Location = url
                    };

                    promise.Dispatch(data);
                }
                else
                {
                    var handlerString = assetBundle != null ? "ok" : "null";
                    // Gives "handler is null", "null" or "OK" for the bundle, so the message shows
                    // which part was missing.
                    var assetBundleString = assetBundle != null ? assetBundle.assetBundle ? "OK": "null" : "handler is null"; 
                    var errorMessage = string.Format("AssetBundleWebRequestDownloader is error:{0} url:{1} handler:{2} handler.assetBundle:{3}", _webrequest.error, url, handlerString, assetBundleString);
                    ReportErrorDownload(promise, url, _webrequest.method, errorMessage);
                }
            }

            // Runs after every branch, so Progress falls back to 0 once the result is handled.
            if (_webrequest != null)
            {
                _webrequest.Dispose();
                _webrequest = null;
            }          
        }

        private void ReportErrorDownload(IPromise<AssetBundleData> promise, string url, string httpMethod, string errorMessage)
        {
            AssetBundleResourceManager.AssetBundleInMemoryManager.SetDirty();
            
            // The reporter gets the request's own error text, while the promise fails with the
            // fuller composed message.
            string webErrorMenssage = _webrequest != null ? _webrequest.error : "Web Request is Null";

            DownloadErrorsReporter.Instance.ReportDownloadError(url, httpMethod, webErrorMenssage);  
            promise.ReportFail(new Exception(errorMessage));
        }

        /// <summary>
        /// Only an unfinished download is torn down; after polling ends, the coroutine disposes the
        /// request itself. Returns true in every case.
        /// </summary>
        public bool DisposeRequest()
        {
            if (!_sendComplete)
            {
                DisposeActiveCoroutines(true);
                if (_webrequest != null)
                {
                    _webrequest.Dispose();
                    _webrequest = null;
                }
            }

            // Runs on every call, whether or not anything was disposed.
            GC.Collect();

            return true;
        }

        private void DisposeActiveCoroutines(bool stop)
        {

            DisposeCoroutine(ref _activeBundleDownload, stop);
            DisposeCoroutine(ref _activeScheduledCoroutine, stop);
        }

        /// <summary>
        /// Clears the caller's field through the ref parameter, so a second call does nothing;
        /// disposing an iterator runs any pending finally blocks.
        /// </summary>
        private static void DisposeCoroutine(ref IEnumerator enumerator, bool stop)
        {
            if (enumerator == null)
            {
                return;
            }

            if (stop)
            {
                SingletonBehaviour<CoroutineScheduler>.Instance.StopCoroutine(enumerator, CoroutineScheduler.CoroutineGroupType.Download);
            }

            ((IDisposable) enumerator).Dispose();
            enumerator = null;
        }

        
    }
}
