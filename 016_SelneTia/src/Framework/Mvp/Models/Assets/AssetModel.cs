/*
 * Resolves asset and scene urls to either asset-bundle or Resources entries and loads them through
 * promises, as a Unity component. Awake must run before any load: it builds the mapper and both
 * managers, selects the bundle variant from device info and fills the mapper, which later calls
 * use to route each url. LoadAsset checks three places in turn: pending asynchronous loads, then a
 * per-type cache, then the matching manager. Pending loads live in _objectInLoading until their
 * promise finishes. LoadLevel shares pending scene loads the same way through _levelsInLoading.
 * The IEnumerator overloads wrap the promise calls for use as coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using SelneTia.Framework.Utilities;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Integration.Downloader;

using SelneTia.Framework.Mvp.Models.Assets.Mapper;
using SelneTia.Framework.Mvp.Models.Assets.Info;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.Framework.Mvp.Models.Assets
{
    [UnityEngine.RequireComponent(typeof(DownloaderComponent))]
    public partial class AssetModel : ModelBehaviour, IModel
    {
        private DownloaderComponent _downloaderComponent;

        private AssetResourceMapper _assetResourceMapper;

        private AssetBundleResourceManager _assetBundleManager;

        private ResourcesManager _resourceManager;

        /// <summary>
        /// Cache keyed first by requested type, then by url, so one url loaded as two types takes
        /// two entries. It is filled only when LoadAsset gets useCache true, and it is emptied by
        /// ClearCache, UnloadAll and UnloadBundles.
        /// </summary>
        private Dictionary<Type, Dictionary<String, UnityEngine.Object>> _chachedElement = new Dictionary<Type, Dictionary<string, UnityEngine.Object>>();

        /// <summary>
        /// Pending asynchronous asset loads keyed by url, so a repeated request for the same url
        /// and type gets the same promise.
        /// </summary>
        private Dictionary<String, IBasePromise> _objectInLoading = new Dictionary<String, IBasePromise>();

        /// <summary>
        /// Pending scene loads keyed by url, so repeated LoadLevel calls share one promise until it
        /// finishes.
        /// </summary>
        private Dictionary<String, IPromise> _levelsInLoading = new Dictionary<string, IPromise>();

        /// <summary>
        /// Fetched once on first use. RequireComponent on the class keeps the component on the same
        /// GameObject.
        /// </summary>
        protected DownloaderComponent DownloaderComponent
        {
            get
            {
                if (_downloaderComponent == null)
                {
                    _downloaderComponent = GetComponent<DownloaderComponent>();
                }
                return _downloaderComponent;
            }
        }

        public void Awake()
        {
            _assetResourceMapper = new AssetResourceMapper();

            DeviceInfo deviceInformation = new DeviceInfo();

            _resourceManager = new ResourcesManager();

            _assetBundleManager = new AssetBundleResourceManager(DownloaderComponent);

            // Picks the quality label: HD wins over MD because it is tested first, and a device
            // that is neither gets the minimum label.
            String assetVariationLabel = AssetInfo.MinimumVariationLabel;

            if (deviceInformation.IsHD)
            {
                assetVariationLabel = AssetInfo.MaximumVariationLabel;
            }
            else if (deviceInformation.IsMD)
            {
                assetVariationLabel = AssetInfo.MediumVariationLabel;
            }

            String materialType = AssetInfo.MaterialVariationLabel;

            // The active variant pairs the quality label with the material label.
            _assetBundleManager.SetActiveVariant(new string[] { assetVariationLabel, materialType });

            // Runs last because it writes the bundle names into _assetBundleManager, which must
            // already exist.
            MapAllResourcesInfo();
        }

        public void DoDestroy()
        {
            InvalidateLambdas();
        }

        private void MapAllResourcesInfo()
        {
            _assetResourceMapper.InitResourceAssets();

            _assetResourceMapper.InitBundleAssets();

            // Bundle names are read only after InitBundleAssets, which runs on the line above.
            _assetBundleManager.BundleNames = _assetResourceMapper.BundleNames;
        }
        public void UnloadBundle(string assetBundleName, bool unloadAllLoadedObject)
        {
            _assetBundleManager.UnloadBundle(assetBundleName, unloadAllLoadedObject);
        }

        public IPromise<IAssetBundle> LoadBundle(String bundleName)
        {
            // The lowercased name is used both to load the bundle and to build every asset key;
            // the log keeps the caller's spelling.
            var safeBundleName = bundleName.ToLower();
            var resourcePromise = _assetBundleManager.LoadBundle(safeBundleName, false);

            // Once the bundle loads, every asset name in it is registered with the mapper, so a
            // later LoadAsset can resolve those keys to this bundle.
            resourcePromise.Then(Lambda<IAssetBundle>((AssetBundle) =>
            {
                Log.Info(this, "{0} bundle loaded.", bundleName);

                var allAssetName = AssetBundle.GetAllAssetNames();

                for (int i = 0; i < allAssetName.Length; ++i)
                {
                    AssetBundleInfo assetBundleInfo = new AssetBundleInfo(safeBundleName, allAssetName[i]);

                    _assetResourceMapper.AddAssetInfo(assetBundleInfo.Key, assetBundleInfo);
                }
            }));

            return resourcePromise;
        }

        public void ConfigureAssetBundleFromCDN(String url)
        {
            _assetBundleManager.ConfigureAssetBundleFromCDN(url);
        }

        public void ClearCache()
        {
            _chachedElement.Clear();
        }

        /// <summary>
        /// Empties only the cache bucket for T; this does nothing if T was never loaded.
        /// </summary>
        public void ClearCache<T>()
        {
            var assetType = typeof(T);

            Dictionary<string, UnityEngine.Object> cachedObjects = null;

            if (!_chachedElement.TryGetValue(assetType, out cachedObjects))
            {
                return;
            }

            cachedObjects.Clear();
        }
        /// <summary>
        /// Removes only the listed urls from T's bucket; a url that is not cached is simply
        /// skipped.
        /// </summary>
        public void ClearCache<T>(IEnumerable<String> assetUrls)
        {
            var assetType = typeof(T);

            Dictionary<string, UnityEngine.Object> cachedObjects = null;

            if (!_chachedElement.TryGetValue(assetType, out cachedObjects))
            {
                return;
            }

            foreach (var assetUrl in assetUrls)
            {
                cachedObjects.Remove(assetUrl);
            }
        }

        /// <summary>
        /// Clears both pending maps without cancelling the loads behind them; their Finally
        /// callbacks check ContainsKey, so they find nothing to remove. All bundles are then
        /// unloaded with true.
        /// </summary>
        public void UnloadAll()
        {
            _chachedElement.Clear();
            _objectInLoading.Clear();
            _levelsInLoading.Clear();

            _assetBundleManager.UnloadAllBundles(true);
        }

        public bool AssetExsist(String url)
        {
            return _assetResourceMapper.AssetExsists(url);
        }

        public IPromise<T> LoadAsset<T>(String assetUrl, bool asyncMode = true, bool useCache = false) where T : UnityEngine.Object
        {
            IPromise<T> resourcePromise = null;

            // The url is used as a dictionary key below, and a null key would throw, so null gets
            // an already-failed promise instead.
            if (assetUrl == null)
            {
                Log.Error(this, "LoadAsset can not get a null resource string");

                resourcePromise = new Promise<T>();

                resourcePromise.ReportFail(new Exception("LoadAsset Method in AssetModel can not get a null resource string"));

                return resourcePromise;
            }

            IBasePromise promise;

            // A pending load is shared only when its promise's generic argument is T. For example,
            // a url still loading as Texture2D and now requested as Sprite starts a second load.
            if (_objectInLoading.TryGetValue(assetUrl, out promise) && promise.GetType().GetGenericArguments()[0] == typeof(T))
            {
                return promise as IPromise<T>;
            }

            Dictionary<string, UnityEngine.Object> cachedObjects = null;

            var assetType = typeof(T);

            // The type bucket is created on first use even when useCache is false.
            if (!_chachedElement.TryGetValue(assetType, out cachedObjects))
            {
                cachedObjects = new Dictionary<string, UnityEngine.Object>();
                _chachedElement.Add(assetType, cachedObjects);
            }

            UnityEngine.Object cachedObject = null;

            // A cache hit returns a new promise that is dispatched at once with the stored object
            // cast to T.
            if (cachedObjects.TryGetValue(assetUrl, out cachedObject))
            {
                resourcePromise = new Promise<T>();

                resourcePromise.Dispatch((T)cachedObject);

                return resourcePromise;
            }
            else
            {
                var assetResourceInfo = _assetResourceMapper.GetAssetResourceInfo(assetUrl);

                // Bundle entries go to the bundle manager and Resources entries to the resource
                // manager; asyncMode picks the Async variant of each.
                switch (assetResourceInfo.Type)
                {
                    case AssetInfo.AssetType.Bundle:
                        if (asyncMode == true)
                        {
                            resourcePromise = _assetBundleManager.LoadAssetAsync<T>(assetResourceInfo as AssetBundleInfo);
                        }
                        else
                        {
                            resourcePromise = _assetBundleManager.LoadAsset<T>(assetResourceInfo as AssetBundleInfo);
                        }
                        break;
                    case AssetInfo.AssetType.Resources:

                        if (asyncMode == true)
                        {
                            resourcePromise = _resourceManager.LoadAssetAsync<T>(assetResourceInfo as AssetResourcesInfo);
                        }
                        else
                        {
                            resourcePromise = _resourceManager.LoadAsset<T>(assetResourceInfo as AssetResourcesInfo);
                        }

                        break;
                }

                if (useCache == true)
                {
                    // Cache entries are set only on success; a second successful non-shared load
                    // of the same url overwrites the earlier entry.
                    resourcePromise.Then(Lambda<T>((obj) =>
                    {
                        cachedObjects[assetUrl] = obj;
                    }));
                }

                // Only asynchronous loads are tracked. Finally removes the entry whether the load
                // succeeds or fails.
                if (asyncMode == true)
                {
                    resourcePromise.Finally(() =>
                    {
                        if (_objectInLoading.ContainsKey(assetUrl))
                        {
                            _objectInLoading.Remove(assetUrl);
                        }
                    });
                    // If the url is already registered under a different T, the earlier promise
                    // keeps the slot and this one is not tracked.
                    if (!_objectInLoading.ContainsKey(assetUrl))
                    {
                        _objectInLoading.Add(assetUrl, resourcePromise);
                    }
                }

                return resourcePromise;
            }
        }

        public IPromise LoadLevel(String levelUrl, bool additive = true, bool asyncronous = true)
        {
            IPromise resourcePromise = null;

            if (levelUrl == null)
            {
                Log.Error(this, "LoadLevel can not get a null resource string");

                resourcePromise = new Promise();

                resourcePromise.ReportFail(new Exception("LoadLevel Method in AssetModel can not get a null resource string"));

                return resourcePromise;
            }

            IPromise cachedPromise;

            // A pending load of the same url is returned whatever additive and asyncronous are set
            // to now.
            if (_levelsInLoading.TryGetValue(levelUrl, out cachedPromise))
            {
                return cachedPromise;
            }

            var assetResourceInfo = _assetResourceMapper.GetAssetResourceInfo(levelUrl);

            switch (assetResourceInfo.Type)
            {
                case AssetInfo.AssetType.Bundle:
                    resourcePromise = _assetBundleManager.LoadLevel(assetResourceInfo as AssetBundleInfo, additive, asyncronous);
                    break;
                case AssetInfo.AssetType.Resources:
                    resourcePromise = _resourceManager.LoadLevel(assetResourceInfo as AssetResourcesInfo, additive, asyncronous);
                    break;
            }

            // Tracking happens only when a manager returned a promise; Finally drops the entry
            // once the level load ends.
            if (resourcePromise != null)
            {
                _levelsInLoading.Add(levelUrl, resourcePromise);
                resourcePromise.Finally(() =>
                {
                    if (_levelsInLoading.ContainsKey(levelUrl))
                    {
                        _levelsInLoading.Remove(levelUrl);
                    }
                });
            }

            return resourcePromise;
        }

        /// <summary>
        /// Unloads the scene named by the last segment of the path and returns
        /// SceneManager.UnloadScene's result.
        /// </summary>
        public bool UnLoadLevel(String scenePath)
        {
            var scene = GetScene(scenePath);

            return UnityEngine.SceneManagement.SceneManager.UnloadScene(scene.name);
        }

        public bool IsLevelLoaded(String scenePath)
        {
            var scene = GetScene(scenePath);

            return scene.isLoaded;
        }

        /// <summary>
        /// Keeps the text after the last slash, so "Scenes/Menu" looks up the scene "Menu"; a path
        /// with no slash is used whole.
        /// </summary>
        private UnityEngine.SceneManagement.Scene GetScene(String scenePath)
        {
            var nameParts = scenePath.Split('/');

            var sceneName = nameParts[nameParts.Length - 1];

            return UnityEngine.SceneManagement.SceneManager.GetSceneByName(sceneName);
        }

        /// <summary>
        /// Clears the whole object cache and every pending asset entry, not only those from the
        /// named bundles; pending level entries are left alone.
        /// </summary>
        public void UnloadBundles(IEnumerable<string> assetBundles, bool unloadAllLoadedObject)
        {
            ClearCache();
            _objectInLoading.Clear();
            _assetBundleManager.UnloadBundles(assetBundles, unloadAllLoadedObject);
        }

        public void UnloadUnusedAssets(Action callback = null)
        {
            _resourceManager.UnloadUnused(callback);
        }

        /// <summary>
        /// Coroutine form: it starts the promise load and yields until success or failure sets
        /// isRunning to false. On failure the callback receives null after the error is logged.
        /// </summary>
        public IEnumerator LoadAsset<T>(String assetUrl, System.Action<T> callbackToInvoke, bool asyncMode = true, bool useCache = false) where T : UnityEngine.Object
        {
            bool isRunning = true;
            
            LoadAsset<T>(assetUrl, asyncMode, useCache).Then(Lambda<T>((asset) =>
                {
                    if (callbackToInvoke != null)
                    {
                        callbackToInvoke.Invoke(asset);
                    }
                    
                    isRunning = false;
                })
            ).Fail(Lambda<Exception>((ex) =>
                {
                    Log.Error(this, "LoadAssetImmediatelly " + ex.ToString());        
                
                    if (callbackToInvoke != null)
                    {
                        callbackToInvoke.Invoke(null);
                    }
                
                    isRunning = false;
                })
            );

            // WaitUntil re-checks the flag each frame, so the coroutine ends in the frame after
            // either callback runs.
            yield return new UnityEngine.WaitUntil(() => { return isRunning == false; });
        }

        /// <summary>
        /// Same pattern as the single-url coroutine, built on the list form of LoadAsset; failure
        /// passes a null list.
        /// </summary>
        public IEnumerator LoadAsset<T>(IEnumerable<String> assetUrls, System.Action<List<T>> callbackToInvoke, bool asyncMode = true, bool useCache = false) where T : UnityEngine.Object
        {
            bool isRunning = true;

            LoadAsset<T>(assetUrls, asyncMode, useCache).Then(Lambda<List<T>>((assets) =>
                {
                    if (callbackToInvoke != null)
                    {
                        callbackToInvoke.Invoke(assets);
                    }

                    isRunning = false;
                })
            ).Fail(Lambda<Exception>((ex) =>
                {
                    Log.Error(this, "LoadAssetImmediatelly " + ex.ToString());

                    if (callbackToInvoke != null)
                    {
                        callbackToInvoke.Invoke(null);
                    }

                    isRunning = false;
                })
            );

            yield return new UnityEngine.WaitUntil(() => { return isRunning == false; });
        }
    }
}
