/*
 * Downloads a single asset bundle and then serves assets and scenes from it through promises.
 * Download builds an AssetBundleDownloader and resolves Outcome with this object when the bundle
 * arrives, or rejects it on error. For downloader types other than WWW, it also starts a coroutine
 * that reports progress at a fixed interval until the download settles. Asset loads read from the
 * downloaded bundle and fail at once if it has not arrived. Setup should run before Download,
 * because it sets the downloader type and interval that Download uses.
 */
using System;
using System.Collections;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.Framework.Mvp.Models.Assets.Bundle.Downloader;
using UnityEngine;
using UnityEngine.SceneManagement;
using Application = UnityEngine.Application;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
    public class AssetBundleResource : IAssetBundle
    {
        private AssetBundle _assetBundle;

        /// <summary>
        /// Returns the bundle hash for a name. It is called on every HashValue read, so the hash is
        /// looked up at download time rather than at construction.
        /// </summary>
        private System.Func<string, Hash128> _hashFunction;
        private string _name;
		private string _assetBundlebaseURL;
		private string _url;

		/// <summary>
		/// These defaults last only until Setup replaces them with the config values.
		/// </summary>
		private AssetBundleConfigInfo.AssetBundleDownloaderType _downloaderType = AssetBundleConfigInfo.AssetBundleDownloaderType.ExperimentalNetwork;
        private float _progressUpdateInterval = 0.2f;

		private IAssetBundleDownloader _assetBundleDownloader;

        public AssetBundleResource(string name, string assetBundlebaseURL, System.Func<string, Hash128> hashFunction)
		{
			// The base URL is stored before Name is assigned, because the Name setter builds _url
			// from it.
			_assetBundlebaseURL = assetBundlebaseURL;
			this.Name = name;
			_hashFunction = hashFunction;
			this.Outcome = new Promise<IAssetBundle>();
		}
        
        public IPromise<IAssetBundle> Outcome
        {
            get; private set;
        }
        
        public Hash128 HashValue
        {
            get { return _hashFunction(_name); }
        }

        public void Setup(AssetBundleConfigInfo config)
        {
            this._progressUpdateInterval = config.ProgressUpdateInterval;
            _downloaderType = config.DownloaderType;
        }
        
        
        public string Name
        {
            get { return _name; }
            set
            {
                this._name = value;
				this._url = _assetBundlebaseURL + _name;
            }
        }

        public string[] GetAllAssetNames()
        {
            if (_assetBundle == null)
            {
                return null;
            }
            return _assetBundle.GetAllAssetNames();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _assetBundle.Unload(unloadAllLoadedObjects);
        }

        public bool HasDependencies { get; set; }

        public void Download(IDownloader downloaderComponent, bool cache)
        {
            Log.Info(this, "{0} bundle start download", _url);
            _assetBundleDownloader = new AssetBundleDownloader(downloaderComponent, _downloaderType);
            // The hash is handed to the downloader before the request starts. The cache flag is
            // passed through unchanged.
            _assetBundleDownloader.HashValue = HashValue;
			var promiseOutcome = _assetBundleDownloader.DownloadAssetBundle(_url, cache);
            promiseOutcome.Then(assetBundle =>
                {
                    _assetBundle = assetBundle;
                    // Clearing the downloader ends ProgressLoop at its next check. This happens on
                    // success and on failure alike.
                    this.StopProgressReport();
                    Outcome.Dispatch(this);
                    Log.Info(this, "{0} bundle end download", _url);
                })
                .Fail(exception =>
                {
                    Log.Error(this, exception.Message);
                    this.StopProgressReport();
                    this.Outcome.ReportFail(exception);
                });
            
            // WWW downloads get no progress loop, so Outcome receives no progress reports for
            // them.
            if (_downloaderType != AssetBundleConfigInfo.AssetBundleDownloaderType.WWW)
            {
                Scheduler.Instance.SubmitCoroutine(this.ProgressLoop());
            }
        }
        
        private void StopProgressReport()
        {
            this._assetBundleDownloader = null;
        }
        
        /// <summary>
        /// Reports the downloader's progress to Outcome once every _progressUpdateInterval seconds.
        /// With the default 0.2 s, that is about five reports a second.
        /// </summary>
        private IEnumerator ProgressLoop()
        {
            while (_assetBundleDownloader != null)
            {
                yield return new WaitForSeconds(this._progressUpdateInterval);
                // The field is checked again after the wait, because the download may have
                // finished and cleared it in the meantime.
                if (this._assetBundleDownloader != null)
                {
                    this.Outcome.ReportProgress(_assetBundleDownloader.Progress);
                }
            }
        }

        public IPromise<T> LoadAssetAsync<T>(string assetName) where T : UnityEngine.Object
        {
			IPromise<T> promiseAsset = new Promise<T>();
            if (_assetBundle != null)
            {
                AssetBundleRequest assetBundleRequest = _assetBundle.LoadAssetAsync<T>(assetName);
                if (assetBundleRequest == null)
                {
                    promiseAsset.ReportFail(new Exception("assetBundleRequest is null"));
                }
                else
                {
                    IPromise<AssetBundleRequest> promiseBundleRequest = new Promise<AssetBundleRequest>();
                    // The coroutine yields the Unity request until it completes, then resolves
                    // promiseBundleRequest. Its handler casts the loaded asset to T and resolves
                    // the caller's promise.
                    Scheduler.Instance.SubmitCoroutine(MakeRequest(assetBundleRequest, promiseBundleRequest));
                    promiseBundleRequest.Then(assetBundleRequestReady =>
                        {
                            var assetLoaded = (T) assetBundleRequestReady.asset;
                            promiseAsset.Dispatch(assetLoaded);
                        })
                        .Fail(exc =>
                        {
                            promiseAsset.ReportFail(exc);
                        });
                }
            }
            else
            {
                promiseAsset.ReportFail(new Exception("assetBundle is null"));
            }

            return promiseAsset;
        }

        private IEnumerator MakeRequest(AssetBundleRequest request, IPromise<AssetBundleRequest> promise)
        {
            yield return request;
            promise.Dispatch(request);
        }
            
        public IPromise<T> LoadAsset<T>(string assetName) where T : UnityEngine.Object
        {
			IPromise<T> promise = new Promise<T>();
			if (_assetBundle != null)
			{
				var asset = _assetBundle.LoadAsset<T>(assetName);
			
			    // A missing asset rejects the promise. A found asset resolves it synchronously,
			    // before the promise is returned.
			    if (asset == null)
				{
				    promise.ReportFail(new Exception("assetBundle is null"));
				}
			    else
			    {
			        promise.Dispatch(asset);
			    }
			}
			else
			{
				promise.ReportFail(new Exception("assetBundle is null"));
			}
			
			return promise;
		}
       

        /// <summary>
        /// Loads the scene by name through SceneManager. The bundle field is not read here.
        /// </summary>
        public IPromise LoadLevel(string levelName, bool additive, bool asyncronous)
        {
            IPromise promiseLevel = new Promise();
            LoadSceneMode loadSceneMode = LoadSceneMode.Single;
            if (additive)
            {
                loadSceneMode = LoadSceneMode.Additive;
            }
            
            // A synchronous load resolves the promise right after LoadScene returns.
            if (!asyncronous)
            {
                SceneManager.LoadScene(levelName, loadSceneMode);
                promiseLevel.Dispatch();
                return promiseLevel;
            }
            
            AsyncOperation operation = SceneManager.LoadSceneAsync(levelName, loadSceneMode);
            if (operation == null)
            {
                promiseLevel.ReportFail(new Exception("Load level " + levelName + " operation return a null object"));
            }
            else
            {
                Scheduler.Instance.SubmitCoroutine(WaitAsyncUnityRequest(operation, promiseLevel, () =>
                {
                    promiseLevel.Dispatch();
                }));
            }

            return promiseLevel;
        }

        /// <summary>
        /// Polls isDone once per interval and reports progress each time, then runs actionToDo.
        /// LoadLevel uses that action to resolve its promise.
        /// </summary>
        private IEnumerator WaitAsyncUnityRequest(AsyncOperation operation, IPromise promise, System.Action actionToDo)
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
        }
    }
}
