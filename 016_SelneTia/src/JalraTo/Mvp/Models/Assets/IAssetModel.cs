/*
 * Central asset model. It steers the bundle download scheduler through flags, pause states and
 * priority orders; checks and loads bundles with optional dependencies; loads assets, sprites and
 * scenes through promises with optional caching; and unloads bundles by name, tag or relation.
 * Bundle names are passed without their variant, and GetBundleWithVariant and GetTextureVariant
 * cover the variant side. Many load calls accept a function from name to tag, next to the unload
 * calls that work by tag, and scheduling changes take a restartImmediate switch.
 */
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.DataStrutures;
using System;
using System.Collections.Generic;
using UnityEngine;
using IAssetBundle = SelneTia.JalraTo.Mvp.Models.Assets.Bundle.IAssetBundle;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    public interface IAssetModel : IModel
    {
        //  Scheduler Control
        void SchedulerSetFlag(AssetBundleScheduleFlags flag);

        /// <summary>
        /// The params overloads set or clear several flags in one call.
        /// </summary>
        void SchedulerSetFlag(params AssetBundleScheduleFlags[] flag);

        void SchedulerClearFlag(AssetBundleScheduleFlags flag);

        void SchedulerClearFlag(params AssetBundleScheduleFlags[] flag);

        void ClearSchedulerAndAnalytics();

        void ClearAllAssets();

        string DebugGetSchedulerFlagsState(bool singleLine = true);
        string DebugGetSchedulerQueueContent();

        /// <summary>
        /// Priority order can target bundle names, bundle objects or a whole category, and
        /// restartImmediate defaults to false in each form.
        /// </summary>
        void SetPriorityOrder(PriorityOrderEnum order, IEnumerable<string> bundles, bool restartImmediate = false);

        void SetPriorityOrder(PriorityOrderEnum order, IEnumerable<IAssetBundle> bundles, bool restartImmediate = false);

        /// <summary>
        /// Pausing likewise targets a category, bundle names or bundle objects.
        /// </summary>
        void SetPaused(bool value, AssetBundleCategory bundleCategory, bool restartImmediate = false);

        void SetPriorityOrder(PriorityOrderEnum order, AssetBundleCategory bundleCategory, bool restartImmediate = false);

        void SetPaused(bool value, IEnumerable<string> bundles, bool restartImmediate = false);
        void SetPaused(bool value, IEnumerable<IAssetBundle> bundles, bool restartImmediate = false);

        bool AreGameBundlesDownloaded(IGameConfiguration game);

        bool IsBundleDownloadedAndUpdated(string bundleNameNoVariant);

        bool HasBeenDownloaded(string bundleNameNoVariant);

        bool HasBeenDownloaded(string[] bundleNameNoVariant, List<string> inProcess);

        /// <summary>
        /// Both overloads default dependencies to false and tag to null; the array form resolves to
        /// a list of bundles.
        /// </summary>
        IPromise<IAssetBundle> LoadBundle(string bundleWithNoVariant, bool dependencies = false,
            Func<string, string> tag = null);

        IPromise<List<IAssetBundle>> LoadBundle(string[] bundleNamesNoVariant, bool dependencies = false,
            Func<string, string> tag = null);

        void ConfigureAssetBundleFromCDN(string url);


        void ClearAssetsByTypeAndUrlCache();

        void ClearCache<T>();

        void ClearCache<T>(IEnumerable<string> assetUrls);

        void UnloadAll();

        bool AssetExists(string url);

        IPromise PreCacheAsset<T>(string path) where T : UnityEngine.Object;

        IPromise PreCacheAssets<T>(IEnumerable<string> paths) where T : UnityEngine.Object;

        /// <summary>
        /// asyncMode defaults to true and useCache to false in both the single and the many-URL
        /// forms.
        /// </summary>
        IPromise<T> LoadAsset<T>(string assetUrl, bool asyncMode = true, bool useCache = false,
            Func<string, string> tag = null) where T : UnityEngine.Object;

        IPromise<List<T>> LoadAsset<T>(IEnumerable<string> assetUrls, bool asyncMode = true,
            bool useCache = false, Func<string, string> tag = null) where T : UnityEngine.Object;

        /// <summary>
        /// additive and asyncronous both default to true.
        /// </summary>
        IPromise LoadLevel(string levelUrl, bool additive = true, bool asyncronous = true,
            Func<string, string> tag = null);

        IPromise UnloadLevel(string scenePath);

        bool IsLevelLoaded(string scenePath);

        /// <summary>
        /// Unloads every bundle not in the given list; by default the objects already loaded from
        /// them stay until UnloadUnusedAssets.
        /// </summary>
        void KeepOnlyBundles(IEnumerable<string> assetBundlesNoVariant, bool unloadAllLoadedObject = false);

        void UnloadBundle(string assetBundleNoVariant, bool unloadAllLoadedObject);

        /// <summary>
        /// The filter is a predicate on bundle names and defaults to null.
        /// </summary>
        void UnloadBundleAndRelated(string bundleNameNoVariant, bool unloadAllLoadedObject,
            Func<string, bool> filter = null);

        void UnloadBundleAndRelated(IEnumerable<string> assetBundlesNameNoVariant, bool unloadAllLoadedObject,
            Func<string, bool> filter = null);

        /// <summary>
        /// bundlesToKeep defaults to null.
        /// </summary>
        void UnloadBundles(IEnumerable<string> bundlesNameNoVariant, bool unloadAllLoadedObject,
            IEnumerable<string> bundlesToKeep = null);

        void UnloadBundlesByTag(string tag, bool unloadAllLoadedObject);

        void UnloadBundlesAndRelatedByTag(string tag, bool unloadAllLoadedObject, Func<string, bool> filter = null);

        /// <summary>
        /// releaseRenderTexture defaults to false.
        /// </summary>
        IPromise UnloadUnusedAssets(bool releaseRenderTexture = false);

        IPromise<Texture> DownloadImageWithUrl(string url);

        /// <summary>
        /// Unlike LoadAsset, asyncMode and useCache have no defaults here and must be passed.
        /// </summary>
        IPromise<Sprite> LoadSprite(string assetUrl, string spriteName, bool asyncMode, bool useCache,
            Func<string, string> tag = null);

        double GetAssetBundleFileSize(string bundleNameNoVariant);

        string GetTextureVariant();

        string GetBundleWithVariant(string bundle);

        /// <summary>
        /// Returns dependencies as an IList for one bundle or for many.
        /// </summary>
        IList<string> GetBundleDependencies(string assetBundle);

        IList<string> GetBundleDependencies(IEnumerable<string> assetBundles);
    }

}
