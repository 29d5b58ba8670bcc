/*
 * Keeps asset bundle handles keyed by their name without variant, together with a download
 * tracker. Adding a bundle registers a callback that marks its download Completed once its Outcome
 * resolves. Removing or clearing drops both the handle and the tracker entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class AssetBundleCacher
    {
        private Dictionary<string, IAssetBundle> _cachedBundles = new Dictionary<string, IAssetBundle>();
        private AssetBundleDownloadTracker _assetBundleDownloadTracker = new AssetBundleDownloadTracker();

        public IAssetBundle GetCachedBundle(string bundleNameNoVariant)
        {
            // Keeps only the text before the first dot, so "ui.hd" looks up "ui". AddCache uses
            // NameNoVariant as given, without splitting it.
            bundleNameNoVariant = bundleNameNoVariant.Split('.')[0];
            IAssetBundle assetBundle;
            if (_cachedBundles.TryGetValue(bundleNameNoVariant, out assetBundle))
                return assetBundle;

            return null;
        }

        private bool IsInCache(string bundleNameNoVariant)
        {
            return _cachedBundles.ContainsKey(bundleNameNoVariant);
        }

        public void Clear()
        {
            _cachedBundles.Clear();
            _assetBundleDownloadTracker.Clear();
        }

        /// <summary>
        /// A duplicate name is logged and rejected with false, and the first handle stays cached.
        /// </summary>
        public bool AddCache(IAssetBundle bundle)
        {
            if (!IsInCache(bundle.NameNoVariant))
            {
                _cachedBundles.Add(bundle.NameNoVariant, bundle);
                // The tracker changes only existing entries to Completed. This step therefore
                // records completion only when InDownload was set for the name earlier.
                bundle.Outcome.Then(assetBundleLoaded => {
                    SetState(assetBundleLoaded.NameNoVariant, AssetBundleDownloadState.Completed);
                });

                return true;
            }

            UnityEngine.Debug.LogError("Cache already present " + bundle.Name + " NameNoVariant " + bundle.NameNoVariant);

            return false;
        }

        public void RemoveFromCache(IAssetBundle bundle)
        {
            RemoveFromCache(bundle.NameNoVariant);
        }

        /// <summary>
        /// The tracker entry is removed even when no handle was cached under the name.
        /// </summary>
        public void RemoveFromCache(string nameNoVariant)
        {
            if (_cachedBundles.ContainsKey(nameNoVariant))
            {
                _cachedBundles.Remove(nameNoVariant);
            }

            _assetBundleDownloadTracker.Remove(nameNoVariant);
        }

        /// <summary>
        /// Does the same work as Clear.
        /// </summary>
        public void ClearCache()
        {
            _cachedBundles.Clear();
            _assetBundleDownloadTracker.Clear();
        }

        public IAssetBundle[] CachedBundles
        {
            get { return _cachedBundles.Values.ToArray<IAssetBundle>(); }
        }

        public List<string> CachedBundlesName
        {
            get { return _cachedBundles.Keys.ToList(); }
        }


        public void SetState(string bundleNameNoVariant, AssetBundleDownloadState state)
        {
            _assetBundleDownloadTracker.SetState(bundleNameNoVariant, state);
        }

        /// <summary>
        /// Returns Undefined for any name that has no tracker entry.
        /// </summary>
        public AssetBundleDownloadState GetState(string bundleNameNoVariant)
        {
            var info = _assetBundleDownloadTracker.GetInfo(bundleNameNoVariant);
            if (info == null)
                return AssetBundleDownloadState.Undefined;

            return info.State;
        }

    }
}
