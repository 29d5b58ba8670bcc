using System;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    /// <summary>
    /// This is a helper class with helper values for the Asset tagging system which is used to 
    /// determine which AssetBundle files are marked to be downloaded at the launch of the app.
    /// </summary>
    public static class AssetBundleLoadingTags
    {
        /// <summary>
        /// This is the default value for
        /// any API Calls to the AssetBundle system that do not specify the asset loading tag.
        /// </summary>
        public const string Default = "default";

        /// <summary>
        /// Ignores the bundle name and tags every bundle with Default.
        /// </summary>
        public static readonly Func<string, string> DefaultTagFiltering = bundleName => Default;

        public const string Collectables = "collectables";
        public const string GameTiles = "gametiles";
    }
}
