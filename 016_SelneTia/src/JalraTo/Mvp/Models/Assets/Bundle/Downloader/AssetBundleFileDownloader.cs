/*
 * Loads an asset bundle from a local path asynchronously inside a coroutine that the shared
 * scheduler runs in the group chosen from the url and HashValue. It returns a promise that is
 * dispatched with the bundle and its location, or failed with a message naming the bundle.
 */
using System;
using System.Collections;
using System.Linq;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Utilities;
using SelneTia.JalraTo.Mvp.Models.Assets.Downloader;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using UnityEngine;
using UnityEngine.Networking;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Downloader
{
    public class AssetBundleFileDownloader : AssetBundleBundleBaseDownloader, IAssetBundleDownloader
    {
        private AssetBundle _assetBundle;
        private AssetBundleCreateRequest _assetBundleCreateRequest;

        /// <summary>
        /// Reports the progress of the latest load request, or 0 before any load has started.
        /// </summary>
        public float Progress
        {
            get
            {
                if (_assetBundleCreateRequest != null)
                {
                    return _assetBundleCreateRequest.progress;
                }
                return 0f; 
            }
        }
        
        public IPromise<AssetBundleData> DownloadAssetBundle(string url, bool cache)
        {
            IPromise<AssetBundleData> promise = new Promise<AssetBundleData>();

            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(DownloadBundle(url, cache, promise), GetDownloadGroup(url, HashValue));

            return promise;
        }
        
        private IEnumerator DownloadBundle(string url, bool cache, IPromise<AssetBundleData> promise, int attempt = 0)
        {
            // The last path segment, used only in error messages; for "data/ui/menu.bundle" it is
            // "menu.bundle".
            string bundleName = url.Split('/').Last();
            Exception exception = null;

            if (exception == null)
            {
                _assetBundleCreateRequest = AssetBundle.LoadFromFileAsync(url);
                yield return _assetBundleCreateRequest;

                // A request that is missing or not done after the yield counts as a failure, as
                // does a finished request with no bundle.
                if (_assetBundleCreateRequest == null || _assetBundleCreateRequest.isDone == false)
                {
                    exception = new Exception(bundleName + " AssetBundleCreateRequest is null");
                }
                else if (_assetBundleCreateRequest.assetBundle == null)
                {
                    exception = new Exception(bundleName + " AssetBundle is null");
                }
            }

            // Marks the in-memory bundle set dirty before the promise resolves, on both success
            // and failure.
            AssetBundleResourceManager.AssetBundleInMemoryManager.SetDirty();

            if (exception != null)
            {
                UnityEngine.Debug.Log("load bundle error: " + exception.Message);
                promise.ReportFail(exception);
            }
            else
            {
                // The stored location is the path that was given, not the bundle name.
                AssetBundleData data = new AssetBundleData(_assetBundleCreateRequest.assetBundle)
                {
                    Location = url
                };

                promise.Dispatch(data);
            }
        }
    }
}
