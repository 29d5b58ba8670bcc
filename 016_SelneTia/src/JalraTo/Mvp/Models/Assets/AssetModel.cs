/*
 * Loads, caches and unloads game assets and scenes, resolving each URL through a resource mapper
 * to either an asset bundle or the built-in resources folder, and routes the work to a lazily
 * built bundle manager or a resources manager. Asset loads go through three checks in order: an
 * in-flight promise for the same URL and type is reused, then a per-type URL cache is consulted,
 * and only then is a real load started. Loading a bundle registers each of its asset names in the
 * mapper, which is what later lets an asset URL resolve to that bundle. Every bundle unload first
 * drops cache and in-flight entries for the bundle's asset paths and afterwards purges cache
 * entries whose Unity objects have been destroyed. Initialize must run before any load, since it
 * builds the mapper, sets the active variants and maps all resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Downloader;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Assets.Info;
using SelneTia.JalraTo.Mvp.Models.Assets.Mapper;
using SelneTia.JalraTo.Mvp.Models.CashmanEventLogger;
using SelneTia.JalraTo.Mvp.Models.CashmanAbTest;
using SelneTia.JalraTo.Utilities;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Utilities;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using SelneTia.Framework.Promises.Impl;
using IAssetBundle = SelneTia.JalraTo.Mvp.Models.Assets.Bundle.IAssetBundle;
using AssetBundleResourceManager = SelneTia.JalraTo.Mvp.Models.Assets.Bundle.AssetBundleResourceManager;
using DeviceInfo = SelneTia.JalraTo.Utilities.DeviceInfo;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    public class AssetModel : Model, IAssetModel
    {
        #region Fields
        /// <summary>
        /// Filled on first read of DownloaderComponent from the core context, and then reused.
        /// </summary>
        private IDownloaderService _downloaderComponent;
        private AssetResourceMapper _assetResourceMapper;
        /// <summary>
        /// Built on first read of AssetBundleManager; always read it through that property so the
        /// failure handler gets attached.
        /// </summary>
        private AssetBundleResourceManager _assetBundleManager;
        private DeviceInfo _deviceInfo;

        /// <summary>
        /// Cache of loaded objects, keyed first by the requested type and then by URL, so the same
        /// URL can be cached once per type.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, UnityEngine.Object>> _cachedAssetsByTypeAndUrl =
            new Dictionary<Type, Dictionary<string, UnityEngine.Object>>();

        /// <summary>
        /// Promises for asset loads still in progress, keyed by URL; only async loads are entered
        /// here, and each entry removes itself when its promise settles.
        /// </summary>
        private readonly Dictionary<string, IBasePromise> _objectInLoading =
            new Dictionary<string, IBasePromise>();

        /// <summary>
        /// Promises for scene loads still in progress, keyed by level URL, so a second request for
        /// the same level gets the running promise.
        /// </summary>
        private readonly Dictionary<string, IPromise> _levelsInLoading =
            new Dictionary<string, IPromise>();

        private ResourcesManager _resourceManager;

        #endregion

        #region Properties
        protected virtual IEventLogger EventLogger
        {
            get { return Get<IEventLogger>(); }
        }

        protected ICashmanAbTestModel AbTestModel
        {
            get
            {
                return Get<ICashmanAbTestModel>();
            }
        }

        protected ICashmanAnalyticsModel AnalyticsModel
        {
            get
            {
                return Get<ICashmanAnalyticsModel>();
            }
        }

        protected IDownloaderService DownloaderComponent
        {
            get
            {
                if(_downloaderComponent == null) _downloaderComponent = CoreTechContext.Downloader;
                return _downloaderComponent;
            }
        }

        /// <summary>
        /// Creating the manager also subscribes to its bundle-failure event, so a failed bundle is
        /// unloaded through UnloadBundle and its cached objects are dropped.
        /// </summary>
        private AssetBundleResourceManager AssetBundleManager
        {
            get
            {
                if(_assetBundleManager == null)
                {
                    _assetBundleManager = new AssetBundleResourceManager(DownloaderComponent,AbTestModel);
                    _assetBundleManager.BundleLoadFailed += OnBundleLoadFailed;
                }
                return _assetBundleManager;
            }
        }

        /// <summary>
        /// Keeps the bundle's loaded objects alive (false), but removes this model's cache entries
        /// for the bundle's assets.
        /// </summary>
        private void OnBundleLoadFailed(string bundleName)
        {
            UnloadBundle(bundleName, false);
        }

        private AssetBundleInventory BundleInventory
        {
            get
            {
                return AssetBundleInventory.Instance;
            }
        }

        #endregion

        /// <summary>
        /// Order matters: the mapper and device info must exist before the variants are set and
        /// before MapAllResourcesInfo copies the bundle names to the manager.
        /// </summary>
        protected override void Initialize()
        {
            _assetResourceMapper    = new AssetResourceMapper();
            _deviceInfo             = new DeviceInfo(Get<ICustomDeviceSpecificationModel>());
            _resourceManager        = new ResourcesManager();

            var assetBundleVariation  = _deviceInfo.AssetBundleVariation;
            var materialVariation     = _deviceInfo.MaterialVariation;

            // The active variant pair (bundle variation, then material variation) is also what
            // GetObjectsToUnloadFromDownloading passes to the mapper when finding asset paths.
            AssetBundleManager.ActiveVariant = new []{assetBundleVariation,materialVariation};

            MapAllResourcesInfo();
            InitDownloadAnalytics();

            // Device resolution is reported only once init data arrives through the router;
            // Dispose removes this subscription.
            CoreTechContext.Router.Subscribe<IInitData>(OnInitData);
        }

        protected override void Dispose()
        {
            CoreTechContext.Router.Unsubscribe<IInitData>(OnInitData);
        }

        private void OnInitData(IInitData data)
        {
            SendAnalyticsAndMobilePayloadDeviceResolution();
        }

        /// <summary>
        /// The same resolution string is sent both to the analytics model and, as a one-key
        /// payload, to the Atlas service.
        /// </summary>
        private void SendAnalyticsAndMobilePayloadDeviceResolution()
        {
            AnalyticsModel.LogDeviceResolution(_deviceInfo.AnalyticsDeviceResolutionVariant);
            SendMobilePayloadDeviceResolution(_deviceInfo.AnalyticsDeviceResolutionVariant);
        }

        private void SendMobilePayloadDeviceResolution(string deviceResolution)
        {
            Dictionary<string, string> deviceResolutionPayload = new Dictionary<string, string>
            {
                { "device_resolution", deviceResolution }
            };

            // The outcome is only logged; a failed send is not retried.
            CoreTechContext.Atlas.SendMobilePayload(deviceResolutionPayload)
            .Then((IMobilePayloadSentData data) =>
            {
                Log.Debug(this, "SendMobilePayloadDeviceResolution ok");
            })
            .Fail((Exception ex) =>
            {
                Log.Warn(this, "SendMobilePayloadDeviceResolution has failed with ex:{0}", ex);
            });
        }

        public string GetTextureVariant()
        {
            return AssetBundleManager.GetTextureVariant();
        }

        public string GetBundleWithVariant(string bundle)
        {
            // Unlike the other members, this calls a static method on the manager type and does
            // not need the manager instance.
            return AssetBundleResourceManager.GetBundleWitVariant(bundle);
        }

        public void OnApplicationPause(bool paused)
        {
            // Stop allowing CDN downloads when the app is swapped into the background, as we can't run coroutines.
            if (paused)
            {
                AssetBundleManager.ClearFlag(AssetBundleScheduleFlags.AllowCDN);
            }
            else
            {
                AssetBundleManager.SetFlag(AssetBundleScheduleFlags.AllowCDN);
            }
        }

        /// <summary>
        /// These four handlers are attached only here, from Initialize, and ClearAllAssets detaches
        /// them, so after ClearAllAssets download events no longer reach the tile analytics.
        /// </summary>
        private void InitDownloadAnalytics()
        {
            AssetBundleManager.OnDownloadStarted += AnalyticsModel.DownloadTilesAnalytics.OnDownloadStarted;
            AssetBundleManager.OnDownloadCompleted += AnalyticsModel.DownloadTilesAnalytics.OnDownloadCompleted;
            AssetBundleManager.OnDownloadAborted += AnalyticsModel.DownloadTilesAnalytics.OnDownloadAborted;
            AssetBundleManager.OnFailedDownload += AnalyticsModel.DownloadTilesAnalytics.OnDownloadFailed;
        }

        #region IAssetModel implementations

        public void SchedulerSetFlag(AssetBundleScheduleFlags flag)
        {
            // The single-flag overload wraps the flag in a one-element array for the params form.
            AssetBundleManager.SetFlag(new[]{flag});
        }

        public void SchedulerSetFlag(params AssetBundleScheduleFlags[] flag)
        {
            AssetBundleManager.SetFlag(flag);
        }

        public void SchedulerClearFlag(AssetBundleScheduleFlags flag)
        {
            AssetBundleManager.ClearFlag(new[]{flag});
        }

        public void SchedulerClearFlag(params AssetBundleScheduleFlags[] flag)
        {
            AssetBundleManager.ClearFlag(flag);
        }

        public void ClearSchedulerAndAnalytics()
        {
            AssetBundleManager.ResetScheduler();
            AnalyticsModel.DownloadTilesAnalytics.Clear();
        }

        public void SetPriorityOrder(PriorityOrderEnum order, IEnumerable<string> bundles, bool restartImmediate = false)
        {
            AssetBundleManager.SetPriorityOrder(order, bundles, restartImmediate);
        }

        public void SetPriorityOrder(PriorityOrderEnum order, IEnumerable<IAssetBundle> bundles, bool restartImmediate = false)
        {
            AssetBundleManager.SetPriorityOrder(order, bundles, restartImmediate);
        }

        public void SetPaused(bool value, IEnumerable<string> bundles, bool restartImmediate = false)
        {
            AssetBundleManager.SetPaused(value, bundles, restartImmediate);
        }

        public void SetPriorityOrder(PriorityOrderEnum order, AssetBundleCategory bundleCategory, bool restartImmediate = false)
        {
            AssetBundleManager.SetPriorityOrder(order, bundleCategory, restartImmediate);
        }

        public void SetPaused(bool value, IEnumerable<IAssetBundle> bundles, bool restartImmediate = false)
        {
            AssetBundleManager.SetPaused(value, bundles, restartImmediate);
        }

        public void SetPaused(bool value, AssetBundleCategory bundleCategory, bool restartImmediate = false)
        {
            AssetBundleManager.SetPaused(value, bundleCategory, restartImmediate);
        }

        public string DebugGetSchedulerFlagsState(bool singleLine = true)
        {
            return AssetBundleManager.DebugGetSchedulerFlagsState(singleLine);
        }

        public string DebugGetSchedulerQueueContent()
        {
            return AssetBundleManager.DebugGetSchedulerQueueContent();
        }

        /// <summary>
        /// Detaches the analytics handlers before resetting the scheduler and unloading, so events
        /// raised while clearing are not counted.
        /// </summary>
        public void ClearAllAssets()
        {
            UnityEngine.Debug.Log("{{ClearAllAssets}}");
            AssetBundleManager.OnDownloadStarted    -= AnalyticsModel.DownloadTilesAnalytics.OnDownloadStarted;
            AssetBundleManager.OnDownloadCompleted  -= AnalyticsModel.DownloadTilesAnalytics.OnDownloadCompleted;
            AssetBundleManager.OnDownloadAborted    -= AnalyticsModel.DownloadTilesAnalytics.OnDownloadAborted;
            AssetBundleManager.OnFailedDownload     -= AnalyticsModel.DownloadTilesAnalytics.OnDownloadFailed;

            ClearSchedulerAndAnalytics();

            UnloadAll();
        }
        #endregion

        #region Mapper
        /// <summary>
        /// Resource assets are mapped before bundle assets, and the bundle name list is then copied
        /// to the manager.
        /// </summary>
        private void MapAllResourcesInfo()
        {
            _assetResourceMapper.InitResourceAssets();
            _assetResourceMapper.InitBundleAssets();
            AssetBundleManager.BundleNames = _assetResourceMapper.BundleNames;
        }
    
        #endregion
    
        /// <summary>
        /// Returns false at the first bundle that is not downloaded and up to date; a game with no
        /// bundles to download counts as downloaded.
        /// </summary>
        public bool AreGameBundlesDownloaded(IGameConfiguration game)
        {
            var bundleList = BundleInventory.GameTilesBundlesToBeDownloaded(new[] { game });

            foreach (var bundle in bundleList)
            {
                if (!IsBundleDownloadedAndUpdated(bundle))
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsBundleDownloadedAndUpdated(string bundleNameNoVariant)
        {
            return AssetBundleManager.IsBundleDownloadedAndUpdated(bundleNameNoVariant);
        }

        public bool HasBeenDownloaded(string bundleNameNoVariant)
        {
            // Passes a fresh empty list as the second argument.
            return AssetBundleManager.HasBeenDownloaded(bundleNameNoVariant, new List<string>());
        }

        public bool HasBeenDownloaded(string[] bundleNameNoVariant, List<string> inProcess)
        {
            return AssetBundleManager.HasBeenDownloaded(bundleNameNoVariant, new List<string>());
        }

        /// <summary>
        /// Only the bundles carrying the tag are unloaded, not their dependencies; see
        /// UnloadBundlesAndRelatedByTag for that.
        /// </summary>
        public void UnloadBundlesByTag(string tag, bool unloadAllLoadedObject)
        {
            var bundles = AssetBundleManager.GetBundleNamesByTag(tag);

            RemoveCachedObjectsLoadedFromBundles(bundles);

            AssetBundleManager.UnloadBundles(bundles, unloadAllLoadedObject);
            MaintainAssetCacheIntegrity();
        }


        public void UnloadBundlesAndRelatedByTag(string tag, bool unloadAllLoadedObject, Func<string, bool> filter = null)
        {
            var bundles = AssetBundleManager.GetBundleNamesByTag(tag);

            UnloadBundleAndRelated(bundles, unloadAllLoadedObject, filter);
        }

        /// <summary>
        /// The name is lowercased before the manager sees it, so lookups do not depend on the
        /// caller's casing.
        /// </summary>
        public IPromise<IAssetBundle> LoadBundle(string bundleWithNoVariant, bool dependencies = false, Func<string, string> tag = null)
        {
            var bundleName = bundleWithNoVariant.ToLower();
            var assetBundlePromise = AssetBundleManager.LoadBundle(bundleName, dependencies, tag);

            // On success every asset in the bundle is registered in the mapper; on failure the
            // error is recorded as a bundle-load event.
            assetBundlePromise.Then(BundleLoaded)
                              .Fail(error => {
                
                                    EventLogger.RecordExceptionEvent(LoadingEvent.LoadBundleFail, error);
                                    assetBundlePromise.ReportFail(error);
                                    }
                                );

            return assetBundlePromise;
        }

        /// <summary>
        /// Each asset name becomes an AssetBundleInfo under its own key, so a later LoadAsset for
        /// that name resolves to this bundle rather than to resources.
        /// </summary>
        private void BundleLoaded(IAssetBundle assetBundle)
        {
            //update info after loading an assetBundle
            var assetNames = assetBundle.GetAllAssetNames();
            for(int i = 0; i < assetNames.Length; i++)
            {
                var reference = new AssetBundleInfo(assetBundle.NameNoVariant, assetNames[i]);
                _assetResourceMapper.AddAssetInfo(reference.Key, reference);
            }
        }

        /// <summary>
        /// Unlike the single-bundle overload, this returns its own promise, which is dispatched
        /// only after every loaded bundle has been registered in the mapper.
        /// </summary>
        public IPromise<List<IAssetBundle>> LoadBundle(string[] bundleNamesNoVariant, bool dependencies = false, Func<string, string> tag = null)
        {
            IPromise<List<IAssetBundle>> outcome = new Promise<List<IAssetBundle>>();

            AssetBundleManager.LoadBundle(bundleNamesNoVariant, dependencies, tag)
                              .Then((List<IAssetBundle> promiseData ) =>
                                    {
                                        for(var i = 0; i < promiseData.Count; i++)
                                        {
                                            BundleLoaded(promiseData[i]);
                                        }
                                        outcome.Dispatch(promiseData);
                                    })
                              .Fail((Exception ex) =>
                                    {
                                        EventLogger.RecordExceptionEvent(LoadingEvent.LoadBundlesFail, ex);
                                        outcome.ReportFail(ex);
                                    });

            return outcome;
        }

        public void ConfigureAssetBundleFromCDN(string url)
        {
            AssetBundleManager.ConfigureAssetBundleFromCDN(url);
        }

        public void ClearAssetsByTypeAndUrlCache()
        {
            _cachedAssetsByTypeAndUrl.Clear();
        }

        /// <summary>
        /// Drops the whole cache for type T; objects cached under other types for the same URLs are
        /// kept.
        /// </summary>
        public void ClearCache<T>() 
        {
            var type = typeof(T);
            Dictionary<string, UnityEngine.Object> urlCache = null;
            if(!_cachedAssetsByTypeAndUrl.TryGetValue(type, out urlCache)) return;

            urlCache.Clear();
            _cachedAssetsByTypeAndUrl.Remove(type);
        }

        /// <summary>
        /// Removes only the listed URLs for type T; the type's dictionary stays even if it ends up
        /// empty, and unknown URLs are ignored.
        /// </summary>
        public void ClearCache<T>(IEnumerable<string> assetUrls) 
        {
            var type = typeof(T);
            Dictionary<string, UnityEngine.Object> urlCache = null;
            if(!_cachedAssetsByTypeAndUrl.TryGetValue(type, out urlCache)) return;

            foreach(var assetUrl in assetUrls)
            {
                urlCache.Remove(assetUrl);
            }
        }

        /// <summary>
        /// Unloads every bundle with its loaded objects and then empties all three dictionaries, so
        /// in-flight promises are no longer shared with later callers.
        /// </summary>
        public void UnloadAll()
        {
            AssetBundleManager.UnloadAllBundles(true);
            _cachedAssetsByTypeAndUrl.Clear();
            _objectInLoading.Clear();
            _levelsInLoading.Clear();
        }

        public void ClearAtlases()
        {
            AssetBundleManager.ClearAtlases();
        }

        public bool AssetExists(string url)
        {
            return _assetResourceMapper.AssetExsists(url);
        }

        /// <summary>
        /// Loads asynchronously with caching on, so the asset stays in the cache afterwards; for a
        /// GameObject a copy is instantiated and destroyed at once before the promise is
        /// dispatched.
        /// </summary>
        public IPromise PreCacheAsset<T>(string path) where T : UnityEngine.Object
        {
            var assetType = typeof (T);
            var needInstantiation = assetType == typeof(GameObject);

            IPromise output = new Promise();

            LoadAsset<T>(path, true, true)
                .Then((T asset) =>
                {
                    if(needInstantiation)
                    {
                        var go = UnityEngine.Object.Instantiate(asset) as GameObject;
                        UnityEngine.Object.Destroy(go);
                    }

                    output.Dispatch();
                })
                .Fail((Exception ex) =>
                {
                    output.ReportFail(ex);
                });

            return output;
        }

        /// <summary>
        /// Same as PreCacheAsset but for several paths, via the list overload of LoadAsset; each
        /// GameObject in the result gets one throwaway instance.
        /// </summary>
        public IPromise PreCacheAssets<T>(IEnumerable<string> paths) where T : UnityEngine.Object
        {
            var assetType = typeof (T);
            var needInstantiation = assetType == typeof(GameObject);
            IPromise output = new Promise();

            LoadAsset<T>(paths, true, true)
                .Then((List<T> asset) =>
                {
                    if(needInstantiation)
                    {
                        foreach (var t in asset)
                        {
                            var go = UnityEngine.Object.Instantiate(t) as GameObject;
                            UnityEngine.Object.Destroy(go);
                        }
                    }

                    output.Dispatch();
                })
                .Fail((Exception ex) =>
                {
                    output.ReportFail(ex);
                });

            return output;
        }

        /// <summary>
        /// The sprite name is lowercased before the atlas lookup; the atlas itself is loaded
        /// through LoadAsset with caching off by default, so the atlas is not kept in the type
        /// cache unless useCache is true.
        /// </summary>
        public IPromise<Sprite> LoadSprite(string assetUrl, string spriteName, bool asyncMode = true, bool useCache = false, Func<string, string> tag = null)
        {
            spriteName = spriteName.ToLower();
            IPromise<Sprite> resourcePromise = new Promise<Sprite>();
            var fullPath = assetUrl;

            LoadAsset<SpriteAtlas>(fullPath, asyncMode, useCache, tag)
                .Then((SpriteAtlas atlas) =>
                {
                    var sprite = atlas.GetSprite(spriteName);
                    // A missing sprite fails the promise with its name in the message instead of
                    // dispatching null.
                    if(sprite == null)
                    {
                        var spriteCount = atlas.spriteCount;
                        var spriteArray = new Sprite[spriteCount];
                        atlas.GetSprites(spriteArray);
                        resourcePromise.ReportFail(new Exception("The sprite in the atlas doesn't exist " + spriteName));
                    }
                    else 
                    {
                        resourcePromise.Dispatch(sprite);    
                    }
                })
                .Fail((Exception ex) =>
                {
                    resourcePromise.ReportFail(ex);
                });
             
            return resourcePromise;
        }

        /// <summary>
        /// Has the side effect of creating an empty dictionary for T on the first lookup, so even a
        /// miss leaves a type entry behind.
        /// </summary>
        private bool GetFromCache<T>(string assetUrl, out T obj) where T : UnityEngine.Object
        {
            Dictionary<string, UnityEngine.Object> urlCache = null;
            var type = typeof(T);
            if(!_cachedAssetsByTypeAndUrl.TryGetValue(type, out urlCache))
            {
                urlCache = new Dictionary<string, UnityEngine.Object>();
                _cachedAssetsByTypeAndUrl.Add(type, urlCache);
            }

            UnityEngine.Object unityObj;

            if(urlCache.TryGetValue(assetUrl, out unityObj))
            {
                // The cast uses the type that was stored, since AddToCache files each object under
                // typeof(T) of its own call.
                obj = (T)unityObj;
                return true;
            }

            obj = null;
            return false;
        }

        /// <summary>
        /// First write wins: a URL already cached for this type keeps its existing object.
        /// </summary>
        private void AddToCache<T>(string assetUrl, T obj) where T : UnityEngine.Object
        {
            Dictionary<string, UnityEngine.Object> urlCache = null;
            var type = typeof(T);
            if(!_cachedAssetsByTypeAndUrl.TryGetValue(type, out urlCache))
            {
                urlCache = new Dictionary<string, UnityEngine.Object>();
                _cachedAssetsByTypeAndUrl.Add(type, urlCache);
            }
            if(!urlCache.ContainsKey(assetUrl))
            {
                urlCache.Add(assetUrl, obj);
            }
        }

        /// <summary>
        /// Stops at the first type whose cache held the URL, so a URL cached under several types
        /// loses only that one entry.
        /// </summary>
        private void RemoveFromElementCache(string assetUrl)
        {
            Dictionary<string, UnityEngine.Object> urlCache = null;
            foreach(var type in _cachedAssetsByTypeAndUrl.Keys)
            {
                if(_cachedAssetsByTypeAndUrl.TryGetValue(type, out urlCache))
                {
                    if(urlCache.Remove(assetUrl))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A null URL fails at once; no lookup is done.
        /// </summary>
        public IPromise<T> LoadAsset<T>(string assetUrl, bool asyncMode = true, bool useCache = true, Func<string, string> tag = null) where T : UnityEngine.Object
        {
            IPromise<T> resourcePromise = null;

            if(assetUrl == null)
            {
                Log.Error(this, "LoadAsset can not get a null resource string");
                resourcePromise = new Promise<T>();
                resourcePromise.ReportFail(new System.Exception("LoadAsset Method in AssetModel can not get a null resource string"));
                return resourcePromise;
            }

            IBasePromise loadingPromise;
            // Reuse requires the in-flight promise to carry the same generic type as T; a load of
            // the same URL as another type starts a new load. For example, a Texture2D load
            // already running is not shared with a Sprite request for that URL.
            if (_objectInLoading.TryGetValue(assetUrl, out loadingPromise)
                && loadingPromise.GetType().GetGenericArguments()[0] == typeof(T))
            {
                // A failed entry is not handed out again; it is removed and a fresh load follows.
                if (loadingPromise.State != BasePromise.PromiseState.Failed)
                    return loadingPromise as IPromise<T>;

                Log.Warn(this,
                    "Reached an invalid point - failed promise in AssetModel::_objectInLoading cache. Removing this promise now. Investigate if this can be avoided!");
                _objectInLoading.Remove(assetUrl);
            }

            T resultObj;
            if(GetFromCache(assetUrl, out resultObj))
            {
                // A Unity object that has been destroyed compares equal to null; the error is
                // logged, but the null still goes to the caller through an already dispatched
                // promise.
                if (resultObj == null)
                {
                    UnityEngine.Debug.LogErrorFormat("An asset has been deleted/unloaded but not removed from cache with type: {0} > url: {1}", typeof(T), assetUrl);
                }

                resourcePromise = new Promise<T>();
                resourcePromise.Dispatch(resultObj);
                return resourcePromise;
            }

            //load the object based on the resource type
            var resource = _assetResourceMapper.GetAssetResourceInfo(assetUrl);
            var resourceType = resource.Type;
            
            switch(resourceType)
            {
                case AssetInfo.AssetType.Bundle:
                    var info = resource as AssetBundleInfo;
                    if (asyncMode)
                        resourcePromise = AssetBundleManager.LoadAssetAsync<T>(info, tag);
                    else
                        resourcePromise = AssetBundleManager.LoadAsset<T>(info, tag);
                    break;
                case AssetInfo.AssetType.Resources:
                    if(asyncMode)
                        resourcePromise = _resourceManager.LoadAssetAsync<T>(resource as AssetResourcesInfo);
                    else
                        resourcePromise = _resourceManager.LoadAsset<T>(resource as AssetResourcesInfo);
                    break;
            }

            // Caching is attached as a continuation, so only a successful load is stored, keyed by
            // this URL and type T.
            if (useCache)
                resourcePromise.Then(obj => AddToCache(assetUrl, obj));

            // Synchronous loads are never entered in the in-flight map; async ones are removed
            // when the promise settles, whether it succeeded or failed.
            if (asyncMode)
            {
                resourcePromise.Finally(() =>
                {
                    if(_objectInLoading.ContainsKey(assetUrl))
                    {
                        _objectInLoading.Remove(assetUrl);
                    }
                });


                // An existing entry for the URL, for example one of a different type, is not
                // replaced.
                if(!_objectInLoading.ContainsKey(assetUrl))
                {
                    _objectInLoading.Add(assetUrl, resourcePromise);
                }
            }
            
            return resourcePromise;
        }

        /// <summary>
        /// Each URL goes through the single-asset LoadAsset, so per-URL reuse and caching still
        /// apply; caching defaults to off here, unlike the single overload.
        /// </summary>
        public IPromise<List<T>> LoadAsset<T>(IEnumerable<string> assetUrls, bool asyncMode = true, bool useCache = false, Func<string, string> tag = null) where T : UnityEngine.Object
        {
            IPromise<List<T>> resourcePromise = new Promise<List<T>>();
            if(assetUrls == null)
            {
                Log.Error(this, "LoadAsset can not get a null resource string array");
                resourcePromise.ReportFail(new System.Exception("LoadAsset Method in AssetModel can not get a null resource string Array"));
                return resourcePromise;
            }

            var group = new Bundle.AssetLoadGroup<T>();
            foreach(var assetLoad in assetUrls)
            {
                // Every load gets the same weight of 1, so with four URLs each completed load
                // moves the group's progress by a quarter.
                group.Add(LoadAsset<T>(assetLoad, asyncMode, useCache, tag), 1d, assetLoad);
            }

            group.Name = string.Join(",", assetUrls.ToArray()) + "_dependenciesgroup ";

            group.Init();

            group.Outcome.Then((List<T> promiseData)=>
                               {
                                   resourcePromise.Dispatch(promiseData);
                               })
                         .Fail((Exception ex)=>
                                    {
                                        // The wrapped exception is only used for the log line; the
                                        // caller receives the original inner exception.
                                        var exception = new Exception("AssetModel AssetLoadGroupException", ex);
                                        Log.Error(this, "{0} InnerException: {1}", exception.Message, exception.InnerException.Message);
                                        resourcePromise.ReportFail(ex);
                                    })
                         .Progress(resourcePromise.ReportProgress);
            return resourcePromise;
        }

        public IPromise LoadLevel(string levelUrl, bool additive = true, bool asyncronous = true, Func<string, string> tag = null)
        {
            IPromise outcome = null;

            if(levelUrl == null)
            {
                Log.Error(this, "LoadLevel can not get a null resource string");
                outcome = new Promise();
                outcome.ReportFail(new System.Exception("LoadLevel Method in AssetModel can not get a null resource string"));
                return outcome;
            }

            //Check if it's in progress
            IPromise levelInProgress;
            // A level already loading returns the same promise, so the additive and async
            // arguments of the second call are ignored.
            if(_levelsInLoading.TryGetValue(levelUrl, out levelInProgress))
            {
                //Return the active promise
                return levelInProgress;
            }

            //load the object based on the resource type
            var resource = _assetResourceMapper.GetAssetResourceInfo(levelUrl);
            var resourceType = resource.Type;

            switch(resourceType)
            {
                case AssetInfo.AssetType.Bundle:
                    var info = resource as AssetBundleInfo;
                    outcome = AssetBundleManager.LoadLevel(info, additive, asyncronous, tag);
                    break;
                case AssetInfo.AssetType.Resources:
                    outcome = _resourceManager.LoadLevel(resource as AssetResourcesInfo, additive, asyncronous);
                    break;
            }

            // Only a started load is tracked; the Finally removes it once it settles, so a later
            // call for the same level starts a new load.
            if(outcome != null)
            {
                _levelsInLoading.Add(levelUrl, outcome);

                outcome.Finally(() =>
                {
                    if(_levelsInLoading.ContainsKey(levelUrl))
                    {
                        _levelsInLoading.Remove(levelUrl);
                    }
                });
            }

            return outcome;
        }

        /// <summary>
        /// The path is turned into a scene name first, and the scene is then unloaded on the
        /// coroutine scheduler, reporting progress to the returned promise and dispatching it at
        /// the end.
        /// </summary>
        public IPromise UnloadLevel(string scenePath)
        {
            var levelWillUnloadPromise = new Promise();
            var sceneName = SceneUtil.GetScene(scenePath).name;
            CoroutineScheduler.Instance.RunCoroutine(LoadNamedSceneAsync(sceneName,
                                                                         levelWillUnloadPromise.ReportProgress,
                                                                         levelWillUnloadPromise.Dispatch));

            return levelWillUnloadPromise;
        }

        /// <summary>
        /// Progress is scaled by 0.9, which the loop treats as done: a raw value of 0.45 reports
        /// 0.5, and the loop exits once the raw value reaches 0.9.
        /// </summary>
        private static IEnumerator LoadNamedSceneAsync(string sceneName, Action<float> onProgress, Action onComplete)
        {
            var operation = SceneManager.UnloadSceneAsync(sceneName);
            while(operation.progress / 0.9f < 1f)
            {
                onProgress(operation.progress / 0.9f);
                yield return null;
            }

            onComplete();
        }

        public bool IsLevelLoaded(string scenePath)
        {
            return SceneUtil.GetScene(scenePath).isLoaded;
        }

        /// <summary>
        /// The manager works out which bundles are not in the keep list, and those are unloaded
        /// through the shared internal path.
        /// </summary>
        public void KeepOnlyBundles(IEnumerable<string> assetBundlesNoVariant, bool unloadAllLoadedObject = false)
        {
            var assetBundlesToUnload = AssetBundleManager.FilterBundlesToKeep(assetBundlesNoVariant);
            UnloadBundles_Internal(assetBundlesToUnload, unloadAllLoadedObject);
        }

        /// <summary>
        /// Order matters: cache and in-flight entries for the bundle's assets go first, the bundle
        /// is then unloaded, and finally any cached objects the unload destroyed are purged.
        /// </summary>
        public void UnloadBundle(string assetBundleNoVariant, bool unloadAllLoadedObject)
        {
            RemoveCachedObjectsLoadedFromBundle(assetBundleNoVariant);

            AssetBundleManager.UnloadBundle(assetBundleNoVariant, unloadAllLoadedObject);
            MaintainAssetCacheIntegrity();
        }

        private void RemoveCachedObjectsLoadedFromBundles(IEnumerable<string> assetBundlesNoVariant)
        {
            foreach(var assetBundle in assetBundlesNoVariant)
            {
                RemoveCachedObjectsLoadedFromBundle(assetBundle);
            }
        }

        /// <summary>
        /// The mapper lists the asset paths of the bundle under the active variant; a null result
        /// means there is nothing to remove.
        /// </summary>
        private void RemoveCachedObjectsLoadedFromBundle(string assetBundleNameNoVariant)
        {
            var objPathsToBeUnloaded = GetObjectsToUnloadFromDownloading(assetBundleNameNoVariant);

            if(objPathsToBeUnloaded != null)
            {
                foreach(var path in objPathsToBeUnloaded)
                {
                    _objectInLoading.Remove(path);

                    // Find element on the element cache and remove it
                    RemoveFromElementCache(path);
                }
            }
        }

        private string[] GetObjectsToUnloadFromDownloading(string assetBundleNameNoVariant)
        {
            // Get the objects to remove from dictionary bundle
            return _assetResourceMapper.GetAssetsPathInBundle(assetBundleNameNoVariant, AssetBundleManager.ActiveVariant);
        }

        /// <summary>
        /// Both key sets are copied to arrays before removal, because removing from a dictionary
        /// while enumerating it throws.
        /// </summary>
        private void MaintainAssetCacheIntegrity()
        {
            foreach(var key in _cachedAssetsByTypeAndUrl.Keys.ToArray())
            {
                var cachedAssetByUrl = _cachedAssetsByTypeAndUrl[key];

                foreach(var url in cachedAssetByUrl.Keys.ToArray())
                {
                    var asset = cachedAssetByUrl[url];
                    // Unity's null comparison is true for destroyed objects, which is how entries
                    // left by an unload are found.
                    if(asset == null)
                    {
                        cachedAssetByUrl.Remove(url);
                    }
                }
            }
        }

        /// <summary>
        /// Here the filter picks which of the given bundles have their dependencies collected; the
        /// collected names are de-duplicated before unloading.
        /// </summary>
        public void UnloadBundleAndRelated(IEnumerable<string> assetBundlesNameNoVariant, bool unloadAllLoadedObject, Func<string, bool> filter = null)
        {
            List<string> dependencies = new List<string>();
            foreach(var assetBundle in assetBundlesNameNoVariant)
            {
                if (filter == null || filter(assetBundle))
                {
                    AssetBundleManager.GetBundleDependencies(assetBundle, dependencies);
                }
            }
            var unloadList = dependencies.Distinct();
            UnloadBundles_Internal(unloadList, unloadAllLoadedObject);
        }

        /// <summary>
        /// Here the filter is applied to the dependency list itself, and nothing happens when the
        /// bundle has no dependencies.
        /// </summary>
        public void UnloadBundleAndRelated(string bundleNameNoVariant, bool unloadAllLoadedObject, Func<string, bool> filter = null)
        {
            List<string> dependecies = new List<string>();
            AssetBundleManager.GetBundleDependencies(bundleNameNoVariant, dependecies);
            if (dependecies.Count <= 0) return;
            if (filter != null)
            {
                dependecies = dependecies.Where(filter).ToList();
            }
            RemoveCachedObjectsLoadedFromBundles(dependecies);

            AssetBundleManager.UnloadBundles(dependecies, unloadAllLoadedObject);
            MaintainAssetCacheIntegrity();
        }

        public void UnloadBundles(IEnumerable<string> bundlesNameNoVariant, bool unloadAllLoadedObject, IEnumerable<string> bundlesToKeep)
        {
            // The sequence is materialized once, unless it already is an array.
            var bundlesArray = bundlesNameNoVariant as string[] ?? bundlesNameNoVariant.ToArray();
            var assetBundlesToUnload = AssetBundleManager.FilterBundles(bundlesArray, unloadAllLoadedObject, bundlesToKeep);
            UnloadBundles_Internal(assetBundlesToUnload, unloadAllLoadedObject);
        }

        /// <summary>
        /// The shared unload path: drop cache and in-flight entries, unload the bundles, then purge
        /// destroyed objects from the cache.
        /// </summary>
        private void UnloadBundles_Internal(IEnumerable<string> assetBundles, bool unloadAllLoadedObject)
        {
            RemoveCachedObjectsLoadedFromBundles(assetBundles);

            AssetBundleManager.UnloadBundles(assetBundles, unloadAllLoadedObject);
            MaintainAssetCacheIntegrity();
        }

        public IPromise UnloadUnusedAssets(bool releaseRenderTexture = false)
        {
            return _resourceManager.UnloadUnused(releaseRenderTexture);
        }

        /// <summary>
        /// A null or empty URL fails at once; otherwise the image is downloaded with a texture
        /// handler and its texture is dispatched.
        /// </summary>
        public IPromise<Texture> DownloadImageWithUrl(string url)
        {
            IPromise<Texture> outcome = new DisposablePromise<Texture>();

            if(!string.IsNullOrEmpty(url))
            {
                DoDownloadImage(url)
                .Then(download => OnDownloadComplete(download, outcome))
                .Fail(outcome.ReportFail);
            }
            else
            {
                outcome.ReportFail(new Exception("Invalid user image url"));
            }

            return outcome;
        }

        /// <param name="bundleNameNoVariant">Bundle name no variant.</param>
        /// <returns>Bundle file size</returns>
        public double GetAssetBundleFileSize(string bundleNameNoVariant)
        {
            return AssetBundleManager.GetAssetBundleFileSize(bundleNameNoVariant);
        }

        #region Download Texture
        private IPromise<IDownload> DoDownloadImage(string url)
        {
            return DownloaderComponent.Download(url, new DownloadHandlerTexture());
        }

        private void OnDownloadComplete(IDownload download, IPromise<Texture> outcome)
        {
            // A download whose handler is not a texture handler fails the promise rather than
            // dispatching null.
            var textureHandler = download.Handler as DownloadHandlerTexture;
            if(textureHandler != null)
            {
                outcome.Dispatch(textureHandler.texture);
            }
            else
            {
                outcome.ReportFail(new Exception("Error downloading user image"));
            }
        }
        #endregion

        public IList<string> GetBundleDependencies(string assetBundle)
        {
            IList<string> dependencies = AssetBundleManager.GetBundleDependencies(assetBundle);
            return dependencies;
        }

        public IList<string> GetBundleDependencies(IEnumerable<string> assetBundles)
        {
            IList<string> dependencies = AssetBundleManager.GetBundleDependencies(assetBundles);
            return dependencies;
        }
    }
}
