/*
 * Stores a bundle name, asset name and optional variant as serialized fields and builds one path
 * string from them. The generic base exposes the raw parts and two formatted paths, with and
 * without the variant, and both go through the static FormatPath. The sealed non-generic subclass
 * fixes the asset type to any Unity object and converts implicitly to its full path.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Assets.Serialzation
{
    [Serializable]
    public sealed class BundledAssetPath : BundledAssetPath<UnityEngine.Object>
    {
        /// <summary>
        /// Reads Path, so converting a null reference throws instead of producing a string.
        /// </summary>
        public static implicit operator String(BundledAssetPath bundledAssetPath)
        {
            return bundledAssetPath.Path;
        }
    }

    [Serializable]
    public abstract class BundledAssetPath<T> where T : UnityEngine.Object
    {
        [SerializeField] private string _bundleName;
        [SerializeField] private string _assetName;
        [SerializeField] private string _variant;

        public string BundleName
        {
            get { return _bundleName; }
        }

        public string AssetName
        {
            get { return _assetName; }
        }

        public string Variant
        {
            get { return _variant; }
        }

        public string Path
        {
            get { return FormatPath(_bundleName, _assetName, _variant); }
        }

        public string PathWithNoVariant
        {
            get { return FormatPath(_bundleName, _assetName, string.Empty); }
        }

        /// <summary>
        /// Returns empty only when both names are null or empty. Otherwise it joins the parts as
        /// bundle[.variant]/asset: "ui", "icon", "hd" gives "ui.hd/icon", and no variant gives
        /// "ui/icon". A null bundle with a non-empty asset concatenates as empty and gives "/icon".
        /// </summary>
        public static string FormatPath(string bundleName, string assetName, string variant = "")
        {
            if (bundleName.IsNullOrEmpty() && assetName.IsNullOrEmpty())
            {
                return string.Empty;
            }

            return bundleName + (string.IsNullOrEmpty(variant) ? string.Empty : string.Format(".{0}", variant)) + "/" + assetName;
        }
    }
}
