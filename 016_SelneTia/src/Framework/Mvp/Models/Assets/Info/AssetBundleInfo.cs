/*
 * Describes an asset stored in a bundle by its bundle name and asset name. These come either
 * directly or from a path split at its first slash or backslash. Type is not set here, so it keeps
 * its default of Bundle.
 */
using System;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.Framework.Mvp.Models.Assets.Info
{
    /// <summary>
    /// Data container to store asset info.
    /// </summary>
    public class AssetBundleInfo : AssetInfo
    {
        public string AssetBundleName;
        public string AssetName;

        public AssetBundleInfo(string assetBundleName, string assetName)
        {
            AssetBundleName = assetBundleName;
            AssetName = assetName;

            // The key is "bundle/asset". Mappers normalize it further before using it for lookup.
            Key = AssetBundleName + "/" + AssetName;
        }

        public AssetBundleInfo(string url):base(url)
        {
            if (url == null)
            {
                Log.Warn(this, "AssetBundleInfo is called with url == null");
                return;
            }

            // Example: "ui/icons/a.png" gives bundle "ui" and asset "icons/a.png". A path without
            // a separator leaves both names null and only sets Key.
            var urlArr = url.Split(new char[] { '/', '\\' });
            if (urlArr.Length > 1)
            {
                AssetBundleName = urlArr[0];
                AssetName = url.Substring(AssetBundleName.Length + 1);
            }
        }
    }
}
