/*
 * A ScriptableObject asset holding two serialized lists that tie bundle names without variant to
 * atlas data. Each lookup scans its list in order and returns the first entry whose name matches
 * exactly, or the default value when none does.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
    [CreateAssetMenu(fileName = nameof(AssetBundleAtlasDependencies), menuName = "JalraTo/Bundle/" + nameof(AssetBundleAtlasDependencies), order = 1)]
    public class AssetBundleAtlasDependencies : ScriptableObject
    {
        [SerializeField]
        List<BundleAtlasLinks> _bundlesConnectedWithAtlas = new List<BundleAtlasLinks>();

        [SerializeField]
        List<BundleAtlasInfo> _bundlesWithAtlas = new List<BundleAtlasInfo>();

        public BundleAtlasLinks GetBundleAtlasLinks(string bundle)
        {
            // Compares the exact bundleNameNoVariant field, so a name that still carries a variant
            // suffix finds nothing.
            var link = _bundlesConnectedWithAtlas.Where(bundleLink => bundleLink.bundleNameNoVariant == bundle).FirstOrDefault();
            return link;
        }

        public BundleAtlasInfo GetAtlasInfo(string bundleName)
        {
            return _bundlesWithAtlas.Where(bundleInfo => bundleInfo.BundleNameNoVariant == bundleName).FirstOrDefault();
        }

        /// <summary>
        /// Counts a bundle as an atlas bundle only when _bundlesWithAtlas holds an entry for it.
        /// The _bundlesConnectedWithAtlas list plays no part here.
        /// </summary>
        public bool IsAnAtlasBundle(string bundle)
        {
            if (GetAtlasInfo(bundle) != null)
                return true;

            return false;
        }
    }
}
