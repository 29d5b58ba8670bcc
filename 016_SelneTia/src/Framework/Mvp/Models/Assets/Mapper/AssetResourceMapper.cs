/*
 * Maps normalized asset keys to AssetInfo records and groups bundle-backed entries by bundle name.
 * InitResourceAssets and InitBundleAssets load JSON lists from Resources and add each entry
 * through AddAssetInfo. The first entry stored for a key wins. Every lookup normalizes its path
 * with GetKeyFromPath first. GetAssetResourceInfo registers an AssetBundleInfo built from the path
 * when the key is unknown, so later lookups find it.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Assets.Info;

namespace SelneTia.Framework.Mvp.Models.Assets.Mapper
{
    /// <summary>
    /// Asset resource mapper.
    /// </summary>
    public class AssetResourceMapper
    {
        /// <summary>
        /// Keys are always the GetKeyFromPath form of a path, never the raw path.
        /// </summary>
        private Dictionary<string, AssetInfo> _resourcesInfo = new Dictionary<string, AssetInfo>();
		/// <summary>
		/// This holds only Bundle-type entries whose bundle name is not null.
		/// </summary>
		private Dictionary<string, List<AssetBundleInfo>> _resourcesInBundle = new Dictionary<string, List<AssetBundleInfo>>();

        /// <summary>
        /// Manually add asset info.
        /// </summary>
        /// <param name="path"> Path to asset. </param>
        /// <param name="info"> Asset info. </param>
        public void AddAssetInfo(string path, AssetInfo info)
        {
            string key = GetKeyFromPath(path);

            // A duplicate key is ignored entirely, so it is not added to the bundle grouping
            // either.
            if (_resourcesInfo.ContainsKey(key))
                return;

            _resourcesInfo.Add(key, info);

            // Resources entries have no case here and are only stored in _resourcesInfo.
            switch (info.Type)
            {
                case AssetInfo.AssetType.Bundle:

                    // An info whose Type is Bundle must be an AssetBundleInfo, or this cast
                    // throws.
                    AssetBundleInfo assetBundleInfo = (AssetBundleInfo)info;
                    // An AssetBundleInfo built from a path with no separator has no bundle name
                    // and stays ungrouped.
                    if (assetBundleInfo.AssetBundleName == null)
                        break;

                    List<AssetBundleInfo> assetBundles;
                    if (!_resourcesInBundle.TryGetValue(assetBundleInfo.AssetBundleName, out assetBundles))
                    {
                        assetBundles = new List<AssetBundleInfo>();
                        _resourcesInBundle.Add(assetBundleInfo.AssetBundleName, assetBundles);
                    }

                    assetBundles.Add(assetBundleInfo);
                    break;
            }
        }

        /// <summary>
        /// Only bundles that have at least one grouped entry are listed, in dictionary enumeration
        /// order.
        /// </summary>
        public string[] BundleNames
        {
            get
            {
                List<string> bundleNames = new List<string>();

                if (_resourcesInBundle != null)
                {
					foreach (string str in _resourcesInBundle.Keys)
					{
						bundleNames.Add(str); 
					}
                }
				
                return bundleNames.ToArray();
            }
        }

        /// <summary>
        /// Init mapper info with data from json file.
        /// </summary>
        public void InitResourceAssets()
        {
            ResourceAssetsInfoDataBase resourceAssetsInfoDataBase = new ResourceAssetsInfoDataBase();
            resourceAssetsInfoDataBase.InitFromResource();

            for (int i = 0; i < resourceAssetsInfoDataBase.Assets.Count; i++)
            {
                var assetInfo = resourceAssetsInfoDataBase.Assets[i];  
				// The asset name serves as both key and path, so the resource path is the name
				// itself.
				string key = assetInfo.AssetName;
                string path = assetInfo.AssetName;
                AssetInfo info = new AssetResourcesInfo(key, path);
                AddAssetInfo(key, info);
            }

            Log.Debug(this, "InitResourceAssets resourceAssetsInfoDataBase.Assets.Count " + resourceAssetsInfoDataBase.Assets.Count);
        }

        /// <summary>
        /// Init mapper info with data from json file.
        /// </summary>
        public void InitBundleAssets()
        {
            BundleAssetsInfoDataBase bundleAssetsInfoDataBase = new BundleAssetsInfoDataBase();
            bundleAssetsInfoDataBase.InitFromResource();

            for (int i = 0; i < bundleAssetsInfoDataBase.Assets.Count; i++)
            {
                var assetInfo = bundleAssetsInfoDataBase.Assets[i];
                for (int y = 0; y < assetInfo.AssetsName.Length; y++)
                {
                    var assetName = assetInfo.AssetsName[y];
                    // The key passed on is "bundle/asset", which AddAssetInfo turns into
                    // "bundle_asset" in lower case.
                    AssetBundleInfo info = new AssetBundleInfo(assetInfo.BundleName, assetName);
                    AddAssetInfo(info.Key, info);
                }
            }
        }

        public string GetKeyFromPath(string path)
        {
			// "/" is replaced first, so the "//" entry never matches and a doubled slash becomes
			// two underscores. Example: "UI//Icons\A.png" becomes "ui__icons_a.png".
			string[] from = {"/", "//", "\\"}; 
			string[] to = {"_", "_", "_"}; 

			string key = path;

			for (int i = 0; i < from.Length; i++) 
			{
				key = key.Replace (from [i], to [i]); 
			}

            // Lowering the case makes all lookups case-insensitive.
            return key.ToLower();
        }

        public bool AssetExsists(string url)
        {
            string key = GetKeyFromPath(url);
            return _resourcesInfo.ContainsKey(key);
        }

        public AssetInfo GetAssetResourceInfo(string url)
        {
            AssetInfo info;
            string key = GetKeyFromPath(url);
            bool ifContainsKey = _resourcesInfo.TryGetValue(key, out info);

            if (ifContainsKey)
            {
                return _resourcesInfo[key];
            }
            // An unknown path is treated as "bundle/asset" and stored under its normalized key.
            // The next lookup for the same path then returns this same object.
            info = new AssetBundleInfo(url);
            AddAssetInfo (url, info);
            return info;

        }
    }
}
