using System;
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Info
{
    /// <summary>
    /// Information representing a specific instance of an Asset 
    /// </summary>
    public class AssetBundleInfo : AssetInfo
    {
        /// <summary>
        /// The name of the bundle containing the desired asset.
        /// The key for every asset is AssetBundleName/AssetName
        /// </summary>
        public string AssetBundleName;

        /// <summary>
        /// The name of the asset that we want from the bundle
        /// <example>Examples</example>
        /// currencyPackMobile_3_hd
        /// currencyGem_hd
        /// currencyCoinStack_hd
        /// </summary>
        public string AssetName;

        public AssetBundleInfo(string assetBundleName, string assetName)
        {
            AssetBundleName = assetBundleName;
            AssetName = assetName;
            // The key format is the bundle name and asset name joined by "/", for example
            // "ui/currencyGem_hd".
            Key = AssetBundleName + "/" + AssetName;
        }

        /// <summary>
        /// The base constructor stores the url as the key before it is parsed here.
        /// </summary>
        public AssetBundleInfo(string url) : base(url)
        {
            if (url == null)
            {
                SelneTia.CyleBex.Core.Logging.Log.Warn(this, "AssetBundleInfo is called with url == null");
                // On a null url, both name fields are left null.
                return;
            }
            GetBundleInfoFromURL(url, out AssetBundleName, out AssetName); 
        }

        public static void GetBundleInfoFromURL(string url, out string bundleName, out string assetName)
        {
            // Splits on both slash kinds so Windows and url paths parse the same way.
            string[] split = url.Split(new[] { '/', '\\' });
            var bundleIndex = 0;
            var assetIndex = 0;
            if (split.Length > 0)
            {
                assetIndex = split.Length - 1;
                // The last two path segments are used, for example "a/b/bundle/asset" gives bundle
                // "bundle" and asset "asset". A single segment gives the same value for both.
                bundleIndex = Mathf.Max(0, split.Length - 2);            
            }
            bundleName = split[bundleIndex];
            assetName = split[assetIndex];
        }
    }

    public class AssetData
    {
        public System.Type Type;
        public string Path;

        public AssetData()
        {

        }

        public AssetData(string path, System.Type type)
        {
            this.Type = type;
            this.Path = path;
        }
    }
}
