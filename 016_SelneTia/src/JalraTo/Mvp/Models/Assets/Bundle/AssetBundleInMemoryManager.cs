/*
 * Caches Unity's currently loaded bundles by name. The cache is rebuilt from
 * AssetBundle.GetAllLoadedAssetBundles only on the first lookup after SetDirty, and the object
 * starts dirty. Callers must call SetDirty after loading or unloading bundles, or lookups return
 * the old set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class AssetBundleInMemoryManager
    {
        private Dictionary<string, AssetBundle> _bundleInMemory = new Dictionary<string, AssetBundle>();
        private bool _isDirty = true;

        private void RepopulateCache()
        {
            // Clearing first means bundles unloaded since the last rebuild do not linger in the
            // cache.
            _bundleInMemory.Clear();

            var inMemoryList = AssetBundle.GetAllLoadedAssetBundles();
            foreach (var bundle in inMemoryList)
            {
                _bundleInMemory.Add(bundle.name, bundle);
            }

            _isDirty = false;
        }

        public void SetDirty()
        {
            _isDirty = true;
        }

        public bool GetFromMemory(string bundleName, out AssetBundle bundle)
        {
            if (_isDirty)
            {
                RepopulateCache();
            }

            return _bundleInMemory.TryGetValue(bundleName, out bundle);
        }
    }
}
