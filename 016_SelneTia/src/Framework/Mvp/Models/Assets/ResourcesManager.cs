/*
 * Wraps Unity's Resources and SceneManager loading in promises. Synchronous loads settle their
 * promise before returning it. Asynchronous loads hand a coroutine to the shared Scheduler, which
 * resolves or fails the promise when Unity's operation finishes, and scene loads also report
 * progress at a fixed interval. UnloadUnused guards its work with one instance flag, so
 * overlapping callers wait for the running unload instead of starting another.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;
using System.Collections;
using SelneTia.CyleBex.Infrastructure.Jobs;
using UnityEngine.SceneManagement;
using SelneTia.Framework.Mvp.Models.Assets.Info;
using System;

namespace SelneTia.Framework.Mvp.Models.Assets
{
    public class ResourcesManager
    {
        /// <summary>
        /// True while an UnloadUnusedAssets coroutine of this instance is running; other callers
        /// wait on it.
        /// </summary>
        private bool _unloadingUnusedAssetInProgess = false;
        private float _progressUpdateInterval = 0.2f;

        /// <summary>
        /// Returns an already settled promise: it fails when Resources.Load finds nothing of type T
        /// at the path and otherwise dispatches the asset.
        /// </summary>
        public IPromise<T> LoadAsset<T>(AssetResourcesInfo resourceInfo) where T : UnityEngine.Object
        {
            Promise<T> promise = new Promise<T>();

            T data = Resources.Load<T>(resourceInfo.AssetPath);
            if (data == null)
            {
                promise.ReportFail(new Exception(resourceInfo.AssetPath + " doesn't exist in resource"));
            }
            else
            {
                promise.Dispatch(data);
            }
            return promise;
        }

        public IPromise<T> LoadAssetAsync<T>(AssetResourcesInfo resourceInfo) where T : UnityEngine.Object
        {
            Promise<T> promise = new Promise<T>();

            ResourceRequest resourceRequest = Resources.LoadAsync<T>(resourceInfo.AssetPath);
            if (resourceRequest == null)
            {
                promise.ReportFail(new Exception("resourceRequest " + resourceInfo.AssetPath  + " is null"));
            }
            else
            {
                IPromise<ResourceRequest> waitOperation = new Promise<ResourceRequest>();
                // The coroutine resolves waitOperation only after Unity finishes the request. The
                // asset can still be null if the path is missing, and that null is reported as a
                // failure.
                Scheduler.Instance.SubmitCoroutine(MakeRequest(resourceRequest, waitOperation));
                waitOperation.Then((ResourceRequest resourceRequestReady) => {
                    if (resourceRequestReady.asset == null)
                    {
                        promise.ReportFail(new Exception(resourceInfo.AssetPath + " doesn't exist in resource"));
                        return;
                    }
                    T assetLoaded = (T)resourceRequestReady.asset;
                    promise.Dispatch(assetLoaded);
                })
                .Fail((System.Exception exc) => {
                    promise.ReportFail(exc);
                });
            }

            return promise;
        }

        public IPromise LoadLevel(AssetResourcesInfo resourceInfo, bool additive = true, bool asyncronous = true)
        {
			IPromise promise = new Promise();
            // additive defaults to true, so callers get Additive mode unless they pass false,
            // which replaces the open scenes.
            LoadSceneMode mode = LoadSceneMode.Single;
            if (additive)
            {
                mode = LoadSceneMode.Additive;
            }

            if (!asyncronous)
            {
                SceneManager.LoadScene(resourceInfo.AssetPath, mode);
                // Dispatches as soon as LoadScene returns. Unity finishes a non-async scene load
                // only in a later frame, so the scene may not be ready when handlers run.
                promise.Dispatch();
            }
            else
            {
                AsyncOperation resourceRequest = SceneManager.LoadSceneAsync(resourceInfo.AssetPath, mode);
                if (resourceRequest == null)
                {
                    promise.ReportFail(new Exception("Load level " + resourceInfo.AssetPath + " operation return a null object"));
                }
                else
                {
                    Scheduler.Instance.SubmitCoroutine(WaitAsyncUnityRequest(resourceRequest, promise, 
                        delegate { 
                            promise.Dispatch(); 
                        }));
                }
            }

            return promise;
        }

        /// <summary>
        /// Checks isDone, waits _progressUpdateInterval, then reports progress. A load that takes
        /// 0.5 s reports about three times (near 0.2, 0.4 and 0.6 s), while one already done at the
        /// first check reports none before actionToDo runs.
        /// </summary>
        private IEnumerator WaitAsyncUnityRequest(AsyncOperation operation, IPromise promise, Action actionToDo)
        {
            while (!operation.isDone)
            {
                yield return new WaitForSeconds(_progressUpdateInterval);
                promise.ReportProgress(operation.progress);
            }
            if (actionToDo != null)
            {
                actionToDo();
            }
			yield break;
        }

		private IEnumerator MakeRequest(ResourceRequest request, IPromise<ResourceRequest> promise)
		{
			// Yielding the ResourceRequest suspends the coroutine until Unity finishes the load,
			// so the dispatched request has isDone set.
			yield return request;
			promise.Dispatch(request);
		}

        public void Unload(UnityEngine.Object obj)
        {
            Resources.UnloadAsset(obj);
        }

		public void UnloadUnused(System.Action callback = null)
		{
            Scheduler.Instance.SubmitCoroutine(UnloadUnusedAssets(callback));
		}

		private IEnumerator UnloadUnusedAssets(System.Action callback)
		{
			// A second call made while an unload runs waits for the flag to clear, then calls its
			// callback without starting another UnloadUnusedAssets.
			if (_unloadingUnusedAssetInProgess)
			{
                //Wait until its ready
                yield return new WaitUntil(() => { return !_unloadingUnusedAssetInProgess; });
                if (callback != null)
                {
                    callback();
                }
                yield break;
			}
			_unloadingUnusedAssetInProgess = true;
			// The unload starts after the current frame finishes rendering, and the flag is
			// cleared only after Unity reports the unload complete.
			yield return new WaitForEndOfFrame ();
			yield return Resources.UnloadUnusedAssets();
            _unloadingUnusedAssetInProgess = false;
            if (callback != null)
            {
                callback();
            }
			yield break;
		}
    }

}
