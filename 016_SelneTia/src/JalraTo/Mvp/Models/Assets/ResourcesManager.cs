/*
 * Loads assets and scenes through Unity's Resources and SceneManager and reports results through
 * promises. Synchronous loads settle the promise before returning. Asynchronous loads submit a
 * coroutine to Scheduler.Instance that waits on the Unity request and then dispatches or fails.
 * UnloadUnused serialises calls to Resources.UnloadUnusedAssets with an instance flag and can
 * detach camera render textures first.
 */
using System.Collections;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Assets.Info;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Jobs;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
	public class ResourcesManager
	{
		/// <summary>
		/// Stays set for the whole unload; overlapping UnloadUnused calls on the same instance wait
		/// on it instead of starting another unload.
		/// </summary>
		private bool _unloadingUnusedAssetInProgess = false;
		
		public IPromise<T> LoadAsset<T>(AssetResourcesInfo resourceInfo) where T : Object
		{
			var promise = new Promise<T>();
			
			// AssetPath must be relative to a Resources folder and written without an extension.
			var obj = Resources.Load<T>(resourceInfo.AssetPath);
			
			if(obj == null)
				promise.ReportFail(new System.Exception(resourceInfo.AssetPath + " doesn't exist in resource"));
			else
				promise.Dispatch(obj);

			
			return promise;
		}

		public IPromise<T> LoadAssetAsync<T>(AssetResourcesInfo resourceInfo) where T: Object
		{
			var promise = new Promise<T>();
			var resourceRequest = Resources.LoadAsync<T>(resourceInfo.AssetPath);
			
			if(resourceRequest == null)
				promise.ReportFail(new System.Exception("resourceRequest " + resourceInfo.AssetPath + " is null"));
			else
			{
				var resourceRequestPromise = new Promise<ResourceRequest>();
				
				// MakeRequest yields on the request until Unity finishes loading, then dispatches
				// it to resourceRequestPromise, whose Then below settles the outer promise.
				Scheduler.Instance.SubmitCoroutine(
					MakeRequest(resourceRequest, resourceRequestPromise)
				);

				resourceRequestPromise.Then((resourceRequestReady) =>
				{
					var loadedObject = resourceRequestReady.asset;
					UnityEngine.Debug.Log("%Object loaded " + loadedObject);
					// A missing object, or one of another type, becomes null here and is reported
					// as a failure.
					var resultObject = loadedObject as T;
					if(resultObject == null)
						promise.ReportFail(new System.Exception(resourceInfo.AssetPath + " doesn't exist in resource"));
					else
						promise.Dispatch(resultObject);
				}).Fail((exc) =>
				{
					promise.ReportFail(exc);
				});
				
			} 
			
			return promise;
		}

		public IPromise LoadLevel(AssetResourcesInfo resourceInfo, bool additive = true, bool asyncronous = true)
		{
			var promise = new Promise();
			var loadMode = LoadSceneMode.Single;
			if (additive)
				loadMode = LoadSceneMode.Additive;
			

			// With asyncronous false, the promise is dispatched right after LoadScene returns and
			// no progress is reported.
			if (!asyncronous)
			{
				SceneManager.LoadScene(resourceInfo.AssetPath, loadMode);
				promise.Dispatch();
				return promise;
			}
			
			//it will work, because the change of scene will make every promise from
			// bundle manager fail (since gameobjects will be destroyed by Unity), no need to manage that here
			var operation = SceneManager.LoadSceneAsync(resourceInfo.AssetPath, loadMode);
			if (operation == null)
				promise.ReportFail(new System.Exception("Load level " + resourceInfo.AssetPath + " operation return a null object"));
			else
				Scheduler.Instance.SubmitCoroutine(WaitAsyncUnityRequest(operation, promise,
					() =>
					{
						promise.Dispatch();
					}));
			
			return promise;
		}
		
		private IEnumerator WaitAsyncUnityRequest(AsyncOperation operation, IPromise promise, System.Action actionToDo)
		{
			// Polls every _progressUpdateInterval seconds (0.2) and reports progress after each
			// wait, so a load taking 0.5 s reports about two or three values. The loop ends
			// without reporting a final value, then runs actionToDo.
			while (!operation.isDone)
			{
				yield return new WaitForSeconds(_progressUpdateInterval);
				promise.ReportProgress(operation.progress);
			}
			actionToDo?.Invoke();
		}

		private IEnumerator MakeRequest(ResourceRequest request, IPromise<ResourceRequest> promise)
		{
			yield return request;
			promise.Dispatch(request);
		}

		public void Unload(Object obj)
		{
			Resources.UnloadAsset(obj);
		}

		public IPromise UnloadUnused(bool releaseRenderTexture = false)
		{
			var promise = new Promise();
			Scheduler.Instance.SubmitCoroutine(UnloadUnusedAssets(() => {promise.Dispatch();}, releaseRenderTexture));
			return promise;
		}

		private float _progressUpdateInterval = 0.2f;
		private IEnumerator UnloadUnusedAssets(System.Action callback, bool releaseRenderTexture = false)
		{
			// A call that arrives while another unload runs only waits for it to finish and then
			// calls back; it does not unload again.
			if (_unloadingUnusedAssetInProgess)
			{
				yield return new WaitUntil(() => _unloadingUnusedAssetInProgess == false);
				callback.Call();
				yield break;
			}

			_unloadingUnusedAssetInProgess = true;
			if (releaseRenderTexture)
			{
				// Waits for the end of the frame, then clears targetTexture on each camera from
				// Camera.allCameras that has one. Those textures are then no longer held by
				// cameras when unused assets are unloaded.
				yield return new WaitForEndOfFrame();
				var cameras = Camera.allCameras;
				for (var i = 0; i < cameras.Length; i++)
				{
					if(cameras[i] != null)
						if(cameras[i].targetTexture != null)
							cameras[i].targetTexture = null;
				}
			}
			
			yield return new WaitForEndOfFrame();
			
			yield return Resources.UnloadUnusedAssets();
			// The flag is cleared before the callback, so a call made from inside the callback
			// starts a fresh unload.
			_unloadingUnusedAssetInProgess = false;
			
			callback.Call();
		}
	}
}
