/*
 * Wraps a Unity asset bundle behind a promise-based interface. It is built either from an already
 * loaded bundle, which resolves Outcome at once, or from a name, which leaves Outcome pending
 * until Download's downloader delivers the bundle data. While a download is in flight the object
 * is registered as an ICheckProgress with the shared progress checker, and CheckProgress forwards
 * downloader progress into Outcome. It is unregistered on success, on failure or on
 * DisposeRequest. Asset loads read the stored bundle either directly or through coroutines on the
 * shared scheduler that settle per-call promises. Scene loads go through the scene manager and
 * report progress at the configured interval.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Downloader;
using SelneTia.CyleBex.Core;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.Framework.Utilities;
using SelneTia.Framework.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.Mvp.Models.Assets.Info;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
	public class AssetBundleResource : IAssetBundle, ICheckProgress
	{
		/// <summary>
		/// Null until a download completes, unless the bundle-based constructor set it; every
		/// accessor below treats null as "not loaded".
		/// </summary>
		AssetBundleData 	 _assetBundleData;
		string               _name;
		string               _nameNoVariant;
		string               _variant;
		

		AssetBundleConfigInfo               _assetBundleConfigInfo;
		/// <summary>
		/// Created by Download; until then CheckProgress reports nothing and DisposeRequest only
		/// unregisters.
		/// </summary>
		IDisposableAssetBundleDownloader    _assetBundleDownloader;
		IAssetDownloadRetryStrategy 		_downloadRetryStrategy;

		#region Instance section
		/// <summary>
		/// Outcome stays pending until Download resolves it or something fails it.
		/// </summary>
		public AssetBundleResource(string name, AssetBundleConfigInfo assetBundleConfigInfo, IAssetDownloadRetryStrategy downloadRetryStrategy)
		{
			_assetBundleConfigInfo = assetBundleConfigInfo;
			_downloadRetryStrategy = downloadRetryStrategy;

            Name = name;
			Outcome = new Promise<IAssetBundle>();

			// Any failure of Outcome, including one raised by DownloadCancel, also unregisters
			// this object from progress reporting.
			Outcome.Fail((exception) =>
		    {
		         RemoveFromProgress();
		    });
		}

        /// <summary>
        /// The bundle is already loaded, so Outcome is dispatched immediately and no progress
        /// registration or fail handler is needed.
        /// </summary>
        public AssetBundleResource(UnityEngine.AssetBundle bundle, AssetBundleConfigInfo assetBundleConfigInfo, IAssetDownloadRetryStrategy downloadRetryStrategy)
        {
            _assetBundleConfigInfo = assetBundleConfigInfo;
			_downloadRetryStrategy = downloadRetryStrategy;

            Name = bundle.name;
            _assetBundleData = new AssetBundleData(bundle);
            Outcome = new Promise<IAssetBundle>();
            Outcome.Dispatch(this);
        }
		#endregion



        #region IAssetBundle
        public IPromise<IAssetBundle> Outcome
	    {
		    get; 
            private set;
	    }
        
	    private UnityEngine.AssetBundle AssetBundle
        {
            get
            {
                if (_assetBundleData == null)
                {
                    return null;
                }
                else
                {
                    return _assetBundleData.AssetBundle;
                }
            }
        }
	    public string Name
	    {
		    get 
		    { 
			    return _name;
		    }
		    set 
		    {
			    _name = value;
                // Splits on '.', for example "ui.hd" gives NameNoVariant "ui" and Variant "hd".
                // For "a.b.c" the variant is "b" and "c" is ignored. A name without a dot leaves
                // _variant as it was, which is null on first assignment.
                string[] strings = _name.Split('.');
                _nameNoVariant = strings[0];

                if (strings.Length > 1)
                {
                    _variant = strings[1];
                }
		    }
	    }

        public string NameNoVariant
        {
            get
            {
                return _nameNoVariant;
            }
        }

        public string Variant
        {
            get
            {
                return _variant;
            }
        }




        /// <summary>
        /// Returns null, not an empty array, when no bundle is loaded.
        /// </summary>
        public string[] GetAllAssetNames()
	    {

	        if (AssetBundle == null)
	        {
	            return null;
	        }
	        
            return AssetBundle.GetAllAssetNames();
	    }

	    /// <summary>
	    /// Unloads the loaded data if there is any. Otherwise, only while Outcome is still running,
	    /// it aborts Outcome. In any other state it does nothing.
	    /// </summary>
	    public void Unload(bool unloadAllLoadedObjects)
	    {
		    if (_assetBundleData != null)
	        {
	            _assetBundleData.Unload(unloadAllLoadedObjects);
	        }
	        else if (Outcome.State == BasePromise.PromiseState.Running)
		    {
			    Outcome.Abort();
		    }
	    }

	    public bool HasDependencies { get; set; }

	    /// <summary>
	    /// Has no null check, so reading it before the bundle is loaded throws.
	    /// </summary>
	    public bool IsStreamedSceneAssetBundle
	    {
	        get
	        {
	            return AssetBundle.isStreamedSceneAssetBundle;
	        }
	    }

	    #endregion

	    #region RequestTransaction

        public bool IsCached(IAssetBundlesMetafileManager assetBundlesMetafileManager)
		{
			return _assetBundleConfigInfo.IsBundleCached(this.Name, assetBundlesMetafileManager);
		}

		/// <summary>
		/// Each call builds a new downloader and replaces the previous reference, so progress and
		/// disposal follow the latest one.
		/// </summary>
		public void Download(IDownloader downloaderComponent, IAssetBundlesMetafileManager assetBundlesMetafileManager, bool cache)
		{
			_assetBundleDownloader = new AssetBundleDownloader(downloaderComponent, assetBundlesMetafileManager, _assetBundleConfigInfo, _downloadRetryStrategy);

			var downloaderPromise = _assetBundleDownloader.DownloadAssetBundle(Name, cache);

			downloaderPromise.Then((assetBundleData) =>
            {
				_assetBundleData = assetBundleData;

				RemoveFromProgress();
				
				Outcome.Dispatch(this);
			}).Fail((exception) =>
            {
                RemoveFromProgress();

                // Aborts are not forwarded, so an Outcome already aborted by Unload is not failed
                // a second time.
                if (exception.IsNot<OperationAbortedException>())
                {
                    Outcome.ReportFail(exception);
                }
            });

		    AddToProgress();
		}
	    #endregion

	    #region Progress control

	    private void AddToProgress()
	    {
	        ProgressReportChecker.Instance.Add(this);
	    }

	    private void RemoveFromProgress()
	    {
	        ProgressReportChecker.Instance.Remove(this);
	    }

	    /// <summary>
	    /// Reports progress only after Download has created a downloader.
	    /// </summary>
	    public void CheckProgress()
	    {
            if (_assetBundleDownloader != null)
            {
               Outcome.ReportProgress(_assetBundleDownloader.Progress);
            }
        }
	    #endregion
        
		/// <summary>
		/// Cancels the downloader's request and unregisters, but leaves Outcome unsettled.
		/// </summary>
		public void DisposeRequest()
	    {
            UnityEngine.Debug.Log(">>DisposeRequest bundle " + Name);
			if (_assetBundleDownloader != null)
				_assetBundleDownloader.DisposeRequest();

            RemoveFromProgress();
		}

        /// <summary>
        /// Fails Outcome with a generic exception, which triggers the unregistering handler
        /// attached in the name-based constructor.
        /// </summary>
        public void DownloadCancel()
        {
            Outcome.ReportFail(new Exception("DownloadCancel"));
        }

        #region Asset loaders

        /// <summary>
        /// Keeps only the objects that are of type T, dropping nulls and other types. For example,
        /// [Texture, Material, Texture] with T = Texture gives an array of two.
        /// </summary>
        private T[] Get<T>(Object[] objs) where T : Object
        {
            List<T> retList = new List<T>();

            for (int j = 0; j < objs.Length; j++)
            {
                T t = objs[j] as T;

                if (t != null)
                {
                    retList.Add(t);
                }
            }

            return retList.ToArray();
        }
	    /// <summary>
	    /// Has no null check, unlike LoadAsset, so it throws when no bundle is loaded.
	    /// </summary>
	    public T[] LoadAllAssets<T>() where T : Object
	    {
	        return AssetBundle.LoadAllAssets<T>();
	    }

	    /// <summary>
	    /// Returns a promise that fails at once if there is no bundle or Unity gives no request.
	    /// Otherwise it resolves after a scheduler coroutine waits for the request to finish.
	    /// </summary>
	    public IPromise<T[]> LoadAllAssetsAsync<T>() where T : Object
	    {
	        IPromise<T[]> promise = new Promise<T[]>();

	        if (AssetBundle != null)
	        {
	            var request = AssetBundle.LoadAllAssetsAsync<T>();

	            if (request == null)
	            {
	                promise.ReportFail(new Exception("assetBundleRequest is null "));
	            }
	            else
	            {
	                // MakeRequest dispatches this inner promise when the request completes. Its
	                // handlers then translate the result into the typed outer promise.
	                var innerPromise = new Promise<AssetBundleRequest>();

	                innerPromise
						.Then((assetBundleRequestReady) =>
	                    {
	                        var objs = assetBundleRequestReady.allAssets;
	                        // allAssets is filtered again by type before it is dispatched.
	                        var retList = Get<T>(objs);
	                        promise.Dispatch(retList);

	                    })
						.Fail((exception) =>
	                    {
	                        // Aborts of the inner promise are swallowed, leaving the outer promise
	                        // unsettled.
	                        if (exception.IsNot<OperationAbortedException>())
	                        {
	                            promise.ReportFail(exception);
	                        }
	                    });

                    SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(MakeRequest(request, innerPromise));
	            }
	        }
			else
	        {
	            promise.ReportFail(new Exception("assets are null"));
	        } 

	        return promise;
	    }

	    public IPromise<T> LoadAssetAsync<T>(string assetName) where T : Object
	    {
	        IPromise<T> promise = new Promise<T>();

	        if (AssetBundle != null)
	        {
	            var request = AssetBundle.LoadAssetAsync<T>(assetName);

	            if (request == null)
	            {
	                promise.ReportFail(new Exception("assetBundleRequest is null: " + assetName));
	            }
	            else
	            {
	                var innerPromise = new Promise<AssetBundleRequest>();

	                innerPromise
						.Then((assetBundleRequestReady) =>
	                    {
	                        // Casts the single loaded asset directly. A missing asset yields null
	                        // rather than a failure.
	                        T r = (T)assetBundleRequestReady.asset;
	                        promise.Dispatch(r);

                        })
						.Fail((exception) =>
	                    {
	                        if (exception.IsNot<OperationAbortedException>())
	                        {
	                            promise.ReportFail(exception);
	                        }
	                    });

                    SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(MakeRequest(request, innerPromise));
	            }
	        }
			else
	        {
	            promise.ReportFail(new Exception("asset is null: " + assetName));
	        } 

	        return promise;
	    }


	    /// <summary>
	    /// Yielding the request makes the coroutine resume only once Unity has finished loading, so
	    /// the dispatch always sees a completed request.
	    /// </summary>
	    private IEnumerator MakeRequest(AssetBundleRequest request, IPromise<AssetBundleRequest> promise)
	    {
	        yield return request;
	        promise.Dispatch(request);
	    }

	    /// <summary>
	    /// Returns null when no bundle is loaded instead of failing.
	    /// </summary>
	    public T LoadAsset<T>(string assetName) where T : Object
	    {
	        if (AssetBundle != null)
	        {
	            return AssetBundle.LoadAsset<T>(assetName);
	        }

	        return null;
	    }

        /// <summary>
        /// Loads a scene by name through the scene manager rather than through this bundle's
        /// object. Single mode replaces the open scenes and Additive keeps them.
        /// </summary>
        public IPromise LoadLevel(string levelName, bool additive, bool asyncronous)
        {
            var promise = new Promise();

            UnityEngine.SceneManagement.LoadSceneMode mode = UnityEngine.SceneManagement.LoadSceneMode.Single;
            if (additive)
            {
                mode = UnityEngine.SceneManagement.LoadSceneMode.Additive;
            }

            if (!asyncronous)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(levelName, mode);
                // In the synchronous path the promise is dispatched right after LoadScene returns.
                promise.Dispatch();
            }
            else
            {
                var assetBundleRequest = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(levelName, mode);

                if (assetBundleRequest == null)
                {
                    promise.ReportFail(new Exception("Load level " + levelName + " operation return a null object"));
                }
                else
                {
                    // promise.Dispatch is passed as the completion action, so the promise resolves
                    // when the coroutine sees isDone.
                    SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(WaitAsyncUnityRequest(assetBundleRequest, promise, promise.Dispatch));
                }
            }

            return promise;
        }

        /// <summary>
        /// Polls the operation every ProgressUpdateInterval seconds and reports its progress after
        /// each wait. With an interval of 0.1 and a 1-second load, that gives about ten reports. If
        /// the operation is already done, no progress is reported and the action runs at once.
        /// </summary>
        private IEnumerator WaitAsyncUnityRequest(AsyncOperation operation, IPromise promise, Action actionToDo)
        {
            while (!operation.isDone)
            {
                yield return new WaitForSeconds(_assetBundleConfigInfo.ProgressUpdateInterval);

                promise.ReportProgress(operation.progress);
            }

            if (actionToDo != null)
            {
                actionToDo();
            }
        }

        #endregion
    }
}
