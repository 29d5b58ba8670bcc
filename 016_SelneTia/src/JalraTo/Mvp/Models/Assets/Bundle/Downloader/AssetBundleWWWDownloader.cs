/*
 * Downloads an asset bundle with WWW in a scheduled coroutine and resolves the returned promise
 * with the bundle and its url, or fails it with the url and the WWW error.
 */
using System.Collections;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Utilities;
using SelneTia.JalraTo.Mvp.Models.Assets.Downloader;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Downloader
{
    public class AssetBundleWWWDownloader : AssetBundleBundleBaseDownloader, IAssetBundleDownloader
    {
        private AssetBundle _assetBundle;
        private WWW _www;
        
        /// <summary>
        /// Progress of the current WWW, or 0 before a download starts.
        /// </summary>
        public float Progress
        {
            get
            {
                if (_www != null)
                {
                    return _www.progress;
                }
                return 0;
            }
        }

        public IPromise<AssetBundleData> DownloadAssetBundle(string url, bool cache)
        {
            IPromise<AssetBundleData> promise = new Promise<AssetBundleData>();

            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(DownloadBundle(url, cache, promise), GetDownloadGroup(url, HashValue));

            return promise;
        }


        private IEnumerator DownloadBundle(string url, bool cache, IPromise<AssetBundleData> promise)
        {
            if (cache)
            {
                // Cached loads are keyed by HashValue, so a changed hash downloads the bundle
                // again.
                _www = WWW.LoadFromCacheOrDownload(url, HashValue);
            }
            else
            {
                // The uncached path rewrites the url, and the rewritten url is what errors and the
                // result's Location carry.
                url = NetworkUtility.GetNoCachedURLForWWW(url);
                _www = new WWW(url);
            }


            if (_www == null)
            {
                DownloadErrorsReporter.Instance.ReportDownloadError(url, "GET", "_www was null");
                yield break;
            }

            yield return _www;
            // Waits one extra frame after the WWW completes before reading its result.
            yield return null;

            AssetBundleResourceManager.AssetBundleInMemoryManager.SetDirty();

            // Either an error text or a missing bundle counts as failure.
            if (!string.IsNullOrEmpty(_www.error) || _www.assetBundle == null)
            {
                // Only uncached downloads are sent to the error reporter; cached ones only fail
                // the promise.
                if (!cache)
                {
                    DownloadErrorsReporter.Instance.ReportDownloadError(url, "GET", _www.error);
                }
                promise.ReportFail(new System.Exception(string.Format("AssetBundle download from [{0}] failed with error: '{1}'", url, _www.error)));
                yield break;
            }

            AssetBundleData data = new AssetBundleData(_www.assetBundle)
            {
                Location = url
            };

            promise.Dispatch(data);
        }
    }
}
