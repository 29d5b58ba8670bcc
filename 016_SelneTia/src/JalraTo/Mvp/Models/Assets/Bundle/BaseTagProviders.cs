/*
 * Assign bundle tags by name prefix. The base provider returns its Tag when the variant-free
 * bundle name starts with TaggedBundlesPrefix, and null otherwise. The exclusions variant also
 * returns null when the name starts with any entry of ExcludedBundles.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public abstract class BaseAssetBundleTagProvider: IAssetBundleTagProvider
    {
        protected abstract string TaggedBundlesPrefix { get; }

        protected abstract string Tag { get; }

        public virtual string TryGetTagForBundle(string bundleNameNoVariant)
        {
            if (bundleNameNoVariant.StartsWith(TaggedBundlesPrefix))
            {
                return Tag;
            }
            return null;
        }
    }

    public abstract class BaseAssetBundleTagWithExclusionsProvider : BaseAssetBundleTagProvider
    {
        protected abstract string[] ExcludedBundles { get; }

        public override string TryGetTagForBundle(string bundleNameNoVariant)
        {
            if (bundleNameNoVariant.StartsWith(TaggedBundlesPrefix) &&
                !IsAnExcludedBundle(bundleNameNoVariant))
            {
                return Tag;
            }
            return null;
        }

        private bool IsAnExcludedBundle(string bundleNameNoVariant)
        {
            // Excluded entries are prefixes too, so "collectables_scene" also excludes
            // "collectables_scene_2".
            for (int i = 0; i < ExcludedBundles.Length; ++i)
            {
                if (bundleNameNoVariant.StartsWith(ExcludedBundles[i]))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
