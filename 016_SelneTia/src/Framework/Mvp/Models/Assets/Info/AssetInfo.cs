/*
 * Base record for an asset's storage type and lookup key, plus shared static tables of variant
 * labels. The label properties read fixed positions from these arrays.
 */
using System;

namespace SelneTia.Framework.Mvp.Models.Assets.Info
{

    /// <summary>
    /// Data container to store asset info.
    /// </summary>
    public class AssetInfo
    {
        /// <summary>
        /// Bundle is the first member, so a new AssetInfo has Type Bundle unless a constructor or
        /// subclass sets it.
        /// </summary>
        public enum AssetType
        {
            Bundle,
            Resources
        }

        public AssetType Type;
        public string Key;

        public AssetInfo()
        {

        }
        public AssetInfo(string key)
        {
            Key = key;
        }

        /// <summary>
        /// Labels are read by position: Minimum uses 0, Medium 1, Maximum 2 and Desktop 3.
        /// Reordering or shortening these static, writable arrays changes or breaks those labels.
        /// </summary>
        public static string[] AssetVariation = new[] { "sd", "md", "hd", "xd" };
        public static string[] MaterialVariation = new[] { "mob", "desk" };

        /// <summary>
        /// This always returns the mobile label, whatever the platform.
        /// </summary>
        public static string MaterialVariationLabel
        {
            get
            {
                return MobileMaterialVariationLabel;
            }
        }

        public static string DesktopMaterialVariationLabel
        {
            get
            {
                return MaterialVariation[1];
            }
        }

        public static string MobileMaterialVariationLabel
        {
            get
            {
                return MaterialVariation[0];
            }
        }

        /// <summary>
        /// A null or empty array gives an empty string. Otherwise the second entry is returned, so
        /// at least two entries are required.
        /// </summary>
        public static string MediumVariationLabel
        {
            get
            {
                if (AssetVariation == null || AssetVariation.Length == 0)
                    return string.Empty;

                if (AssetVariation.Length > 0)
                {
                    return AssetVariation[1];
                }

                return AssetVariation[0];
            }
        }

        /// <summary>
        /// This returns the third entry, so at least three entries are required.
        /// </summary>
        public static string MaximumVariationLabel
        {
            get
            {
                if (AssetVariation == null || AssetVariation.Length == 0)
                    return string.Empty;

                if (AssetVariation.Length > 0)
                {
                    return AssetVariation[2];
                }

                return AssetVariation[0];
            }
        }

        /// <summary>
        /// This returns the fourth entry, so the array needs all four entries.
        /// </summary>
        public static string DesktopVariationLabel
        {
            get
            {
                if (AssetVariation == null || AssetVariation.Length == 0)
                    return string.Empty;

                if (AssetVariation.Length > 0)
                {
                    return AssetVariation[3];
                }

                return AssetVariation[0];
            }
        }

        /// <summary>
        /// This is the only label that works with a single-entry array.
        /// </summary>
        public static string MinimumVariationLabel
        {
            get
            {
                if (AssetVariation == null || AssetVariation.Length == 0)
                    return string.Empty;

                return AssetVariation[0];
            }
        }
    }
}
