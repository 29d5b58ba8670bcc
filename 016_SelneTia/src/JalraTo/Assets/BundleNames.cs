/*
 * Splits a bundle name on underscores and keeps the first piece as its category, but only when the
 * name contains at least one separator; GetBundleNameInfo just wraps the constructor.
 */
using System;
using SelneTia.JalraTo.DataStrutures;

namespace SelneTia.JalraTo.Assets
{
    public class BundleNameInfo
    {
        private const char categorySeparator = '_';
        public readonly string Category;
        public readonly String[] BundleNameSplit;

        public BundleNameInfo(string name)
        {
            BundleNameSplit = name.Split(categorySeparator);
            // A name without '_' gives one piece and leaves Category null, while
            // "gametiles_forest" gives Category "gametiles".
            if (BundleNameSplit.Length > 1)
            {
                Category = BundleNameSplit[0];
            }
        }

    }

    public class BundleCategoryNames
    {
        public const string Gametiles = "gametiles";
        public const string Collectables = "collectables";

        public BundleCategoryNames() {}

        public static BundleNameInfo GetBundleNameInfo(string bundleName)
        {
            BundleNameInfo bundleNameInfo = new BundleNameInfo(bundleName);

            return bundleNameInfo;
        }
    }
}
