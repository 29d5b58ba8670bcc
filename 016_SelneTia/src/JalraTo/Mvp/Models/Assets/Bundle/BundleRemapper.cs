/*
 * Maps a bundle name to the variant-qualified name that best matches the active variants, and
 * caches each answer. The list of variant bundles is read from the manifest once, at construction,
 * so the manifest must already be loaded by then.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class BundleRemapper
    {
        private Dictionary<string, string> _variantNameCache = new Dictionary<string, string>();
        private string[] _activeVariants;
        private string[] bundlesWithVariant;

        public BundleRemapper(IAssetBundleManifest manifest, string[] activeVariants)
        {
            bundlesWithVariant = manifest.GetAllAssetBundlesWithVariant();
            _activeVariants = activeVariants;
        }

        public string RemapVariantName(string assetBundleName)
        {
            string cachevariant;

            if (_variantNameCache.TryGetValue(assetBundleName, out cachevariant))
            {

                return cachevariant;
            }

            string newVariant = assetBundleName;
            string[] split = assetBundleName.Split('.');

            if (_activeVariants != null && _activeVariants.Length > 0)
            {

                // A lower score wins: a variant scores its index in _activeVariants, and an
                // unlisted variant scores int.MaxValue - 1. That still beats the starting value,
                // so an unlisted variant is chosen only when no listed one exists. With active
                // variants ["hd","sd"] and bundles "ui.sd", "ui.hd", "ui.xx", input "ui" maps to
                // "ui.hd". The strict comparison keeps the first of equal scores.
                int best = int.MaxValue;
                int matchedBundleidx = -1;

                for (int i = 0; i < bundlesWithVariant.Length; i++)
                {
                    string[] curSplit = bundlesWithVariant[i].Split('.');

                    // Only the part before the first dot is compared, so an input that already
                    // carries a variant is matched by its base name.
                    if (curSplit[0] != split[0])
                        continue;
                    if (curSplit.Length > 1)
                    {
                        int idx = 1;
                        int curscore;

                        curscore = System.Array.IndexOf(_activeVariants, curSplit[idx]);

                        if (curscore == -1)
                        {
                            curscore = int.MaxValue - 1;
                        }

                        if (curscore < best)
                        {
                            best = curscore;
                            matchedBundleidx = i;
                        }
                    }
                }

                if (matchedBundleidx != -1 && matchedBundleidx < bundlesWithVariant.Length)
                {
                    newVariant = bundlesWithVariant[matchedBundleidx];
                }
            }

            // The result is also cached under itself, so remapping an already remapped name
            // returns it unchanged. With no active variants or no match, the input itself is
            // returned and cached.
            _variantNameCache[assetBundleName] = newVariant;
            _variantNameCache[newVariant] = newVariant;
            return newVariant;
        }
    }
}
