/*
 * Instantiates prefabs one at a time from a first-in-first-out list of requests, each parented
 * under its request's container. LoadNext takes the front request and loads it through
 * AssetModel's promise. On success or failure it calls itself again, so the chain ends only when
 * the list is empty and QueueLoadedCallback fires. _isLoading marks a running chain so that Load
 * does not start a second one.
 */
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.CyleBex.Core.Promises;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace SelneTia.JalraTo.UI
{
	public class GameObjectLoader : BasicViewBehaviour
	{
		[SerializeField]
		[HideInInspector]
		[FormerlySerializedAs("requests")]
		private List<GameObjectLoadRequest> _requests;

		[Header("Loading properties")]
		[SerializeField]
		[FormerlySerializedAs("useCache")]
		private bool _useCache = true;
		[SerializeField]
		[FormerlySerializedAs("async")]
		private bool _async = true;
		[SerializeField]
		[FormerlySerializedAs("loadOnAwake")]
		private bool _loadOnAwake = true;
		public QueueLoadedCallback QueueLoadedCallback;
		private bool _isLoading;

		private void Awake()
		{
			if (_requests == null)
				_requests = new List<GameObjectLoadRequest>();

			// Starts directly, so with an empty list QueueLoadedCallback fires at once.
			if (_loadOnAwake)
				LoadNext();
		}

		public void Load()
		{
			// Requests added while a chain runs are still picked up, since LoadNext reads the list
			// again at each step.
			if (_isLoading)
				return;
			LoadNext();
		}

		public void AddRequest(GameObjectLoadRequest request)
		{
			_requests.Add(request);
		}

		public void AddRequests(IEnumerable<GameObjectLoadRequest> requests)
		{
			foreach (var request in requests)
			{
				_requests.Add(request);
			}
		}

		private void LoadNext()
		{
			if (_requests.Count > 0)
			{
				var request = _requests[0];
				_requests.RemoveAt(0);
				_isLoading = true;

				AssetModel
					.LoadAsset<GameObject>(request.PrefabPath, _async, _useCache)
					.Then(prefab => OnLoadedPrefab(prefab, request.Container, request.LoadedCallback))
					.Fail(exception => OnPrefabLoadingFailed(request.PrefabPath, exception));
			}
			else
			{
				_isLoading = false;
				QueueLoadedCallback.Invoke();
			}
		}

		private void OnLoadedPrefab(GameObject loadedPrefab, GameObject container, LoadedCallback requestLoadedCallback)
		{
			var instantiatedPrefab = Instantiator.Instantiate(loadedPrefab);
			// worldPositionStays false keeps the prefab's own local layout under the container.
			instantiatedPrefab.transform.SetParent(container.transform, false);
			requestLoadedCallback?.Invoke(instantiatedPrefab);
            LoadNext();
		}

		private void OnPrefabLoadingFailed(string requestedPrefabPath, Exception exception)
		{
			UnityEngine.Debug.LogErrorFormat("AsyncGameObjectLoader error: failed to load prefab at {0}.",
				requestedPrefabPath);
			// A failed request is dropped and the chain moves on to the next one.
			LoadNext();
		}
	}
}
