/*
 * Loads a fixed list of asset paths through IAssetModel and keeps each result in a dictionary
 * keyed by its path, so callers can fetch it later by path and type. LoadAssetCollection starts
 * one batch load, stores its promise in Outcome, and resolves that promise after the cache is
 * filled. Subclasses can also load single assets or other lists through the protected helpers,
 * which write into the same cache. Dispose aborts and forgets the pending promise, so the
 * collection can be loaded again.
 */
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.CyleBex.Core.Promises;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Assets
{
    using Debug = UnityEngine.Debug;
    public class LoadableAssetCollection<T> : ILoadableAssetCollection<T>, IDisposable where T : UnityEngine.Object
    {
        /// <summary>
        /// Non-null from the first LoadAssetCollection call until Dispose. It also serves as the
        /// guard against starting a second load.
        /// </summary>
        public IPromise Outcome { get; protected set; }

        /// <summary>
        /// Live view of the cache values. It includes null entries for paths whose asset was not a
        /// T.
        /// </summary>
        public IEnumerable<T> Assets
        {
            get { return _assetsCache.Values; }
        }

        public IDictionary<string, T> AssetsCache
        {
            get { return _assetsCache; }
        }

        /// <summary>
        /// A path that was never cached throws KeyNotFoundException, and a path cached as null
        /// returns null. An asset of another type throws InvalidCastException.
        /// </summary>
        public TAssetType GetAsset<TAssetType>(string path) where TAssetType : UnityEngine.Object
        {
            T asset;
            if (!_assetsCache.TryGetValue(path, out asset))
            {
                throw new KeyNotFoundException("path: " + path);
            }

            TAssetType returnedAsset = asset as TAssetType;

            if (asset != null && returnedAsset == null)
            {
                throw new InvalidCastException(string.Format("Cannot cast asset: {0} with type: {1} to type: {2}", asset.name, asset.GetType(), typeof(TAssetType)));
            }

            return returnedAsset;
        }

        private readonly IAssetModel _assetModel;
        private readonly IEnumerable<string> _assetUrls;
        private readonly bool _async;
        private readonly bool _useCache;
        private readonly Func<string, string> _assetLoadingTag;

        private readonly IDictionary<string, T> _assetsCache = new Dictionary<string, T>();

        /// <summary>
        /// Both constructors keep the path sequence as given and pass async, useCache and tag
        /// unchanged to every model call.
        /// </summary>
        public LoadableAssetCollection(IAssetModel assetModel, IAssetUrlCollection assetUrlCollection, bool async = true, bool useCache = true, Func<string, string> tag = null)
        {
            _assetModel = assetModel;
            _assetUrls = assetUrlCollection.AssetPaths;
            _async = async;
            _useCache = useCache;
            _assetLoadingTag = tag;
        }

        public LoadableAssetCollection(IAssetModel assetModel, IEnumerable<string> assetUrls, bool async = true, bool useCache = true, Func<string, string> tag = null)
        {
            _assetModel = assetModel;
            _assetUrls = assetUrls;
            _async = async;
            _useCache = useCache;
            _assetLoadingTag = tag;
        }

        public virtual IPromise LoadAssetCollection()
        {
            // This also holds after success or failure, so a finished or failed collection returns
            // the same promise until Dispose clears it.
            if (Outcome != null)
            {
                // We are already loading the same collection!!
                return Outcome;
            }

            Outcome = new Promise();

            // LoadAssets fills _assetsCache before it calls this setter and before it dispatches.
            // By the time Outcome resolves, every path already has its entry.
            LoadAssets(_assetUrls, loadedAssets => CacheAssets(_assetUrls, loadedAssets, _assetsCache))
                .Then(CollectionLoadSuccess)
                .Fail(CollectionLoadFailed);

            return Outcome;
        }

        /// <summary>
        /// Outcome is null here only after Dispose, so a load that finishes after disposal is
        /// dropped.
        /// </summary>
        private void CollectionLoadSuccess()
        {
            if (Outcome != null)
            {
                Outcome.Dispatch();
            }
        }

        private void CollectionLoadFailed(Exception e)
        {
            if (Outcome != null)
            {
                Outcome.ReportFail(e);
            }
        }

        protected IPromise LoadAsset(string assetPath, Action<T> memberSetter)
        {
            return LoadAsset<T>(assetPath, memberSetter);
        }

        protected IPromise LoadAsset<TOverrideType>(string assetPath, Action<TOverrideType> memberSetter) where TOverrideType : UnityEngine.Object
        {
            var outcome = new Promise();

            _assetModel.LoadAsset<TOverrideType>(assetPath, _async, _useCache, _assetLoadingTag)
                .Then(delegate(TOverrideType asset)
                {
                    // A null asset from the model becomes a failure that names the type and path,
                    // so the setter never sees null.
                    if (asset == null)
                    {
                        var message = string.Format("AssetLoadException: No asset of type {0} can be loaded with path: {1}", typeof(TOverrideType), assetPath);
                        outcome.ReportFail(new Exception(message));
                    }
                    else
                    {
                        Debug.Log("Asset loaded " + assetPath + " asset " + asset.name);
                        CacheAsset(assetPath, asset, _assetsCache);
                        memberSetter.Call(asset);
                        outcome.Dispatch();
                    }
                })
                .Fail(outcome.ReportFail);

            return outcome;
        }

        protected IPromise LoadAssets(IEnumerable<string> assetUrls, Action<IEnumerable<T>> memberSetter = null)
        {
            return LoadAssets<T>(assetUrls, memberSetter);
        }

        protected IPromise LoadAssets<TOverrideType>(IEnumerable<string> assetUrls, Action<IEnumerable<TOverrideType>> memberSetter = null) where TOverrideType : UnityEngine.Object
        {
            var outcome = new Promise();

            // An empty list resolves at once without calling the model, and the setter is not
            // called.
            if (!assetUrls.Any())
            {
                outcome.Dispatch();
                return outcome;
            }

            _assetModel.LoadAsset<TOverrideType>(assetUrls, _async, _useCache, _assetLoadingTag)
                .Then(delegate(List<TOverrideType> assets)
                {
                    // Assets are paired with paths by position, so the model must return them in
                    // the order of assetUrls.
                    CacheAssets(assetUrls, assets, _assetsCache);
                    memberSetter.Call(assets);
                    outcome.Dispatch();
                })
                .Fail(outcome.ReportFail);

            return outcome;
        }

        private static void CacheAsset<TOverrideType>(string key, TOverrideType asset, IDictionary<string, T> assets) where TOverrideType : UnityEngine.Object
        {
            // as T stores null when the loaded asset is not a T, for example a Texture2D loaded
            // into a collection of Sprite.
            assets[key] = asset as T;
        }

        private static void CacheAssets<TOverrideType>(IEnumerable<string> keys, IEnumerable<TOverrideType> loadedAssets, IDictionary<string, T> assets) where TOverrideType : UnityEngine.Object
        {
            if (keys == null)
            {
                Debug.LogError("Keys is null");
            }

            if (loadedAssets == null)
            {
                Debug.LogError("LoadedAssets is null");
            }

            // A count mismatch logs both lists, but the pairing below still runs.
            if (EnumerableCountExtension.Count(loadedAssets) != EnumerableCountExtension.Count(keys))
            {
                Debug.LogError("Keys and Assets Length differ!");
                Debug.LogErrorFormat("Keys (Count: {0})\n{1}", EnumerableCountExtension.Count(keys), string.Join(",\n", keys.ToArray()));
                Debug.LogErrorFormat("Assets (Count: {0})\n{1}", EnumerableCountExtension.Count(loadedAssets), string.Join(",\n", loadedAssets.Where(asset => asset != null).Select(asset => asset.name).ToArray()));
            }

            var enumerator = loadedAssets.GetEnumerator();

            // Pairs by position, so keys ["a","b"] with assets [A,B] give a→A and b→B.
            foreach (var path in keys)
            {
                enumerator.MoveNext();
                assets[path] = enumerator.Current as T;
            }

            enumerator.Dispose();
        }

        public void Dispose ()
        {
            if (Outcome == null)
            {
                return;
            }

            // Abort is called only when the promise allows it. Outcome is cleared in every case,
            // and the cached assets are kept.
            if (Outcome.CanBeAborted)
            {
                Outcome.Abort ();
            }

            Outcome = null;
        }
    }
}
