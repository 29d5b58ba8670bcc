/*
 * Combines two tag providers, game tiles first and then collectables. It returns the first
 * non-empty tag either gives for a variant-free bundle name, or null when neither matches.
 */
using System.Collections.Generic;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public sealed class DefaultAssetBundleTagProvider : IAssetBundleTagProvider
    {
        private readonly IList<IAssetBundleTagProvider> _tagProviders;

        public DefaultAssetBundleTagProvider()
        {
            _tagProviders = new List<IAssetBundleTagProvider>
            {
                new DefaultGameTileAssetBundleTagProvider(),
                new DefaultCollectablesAssetBundleTagProvider(),
            };
        }

        public string TryGetTagForBundle(string bundleNameNoVariant)
        {
            string tag = null;
            foreach (var provider in _tagProviders)
            {
                tag = provider.TryGetTagForBundle(bundleNameNoVariant);
                // An empty string from a provider is treated like null, and the search moves on to
                // the next provider.
                if (!string.IsNullOrEmpty(tag))
                {
                    break;
                }
            }
            return tag;
        }

        private sealed class DefaultGameTileAssetBundleTagProvider : BaseAssetBundleTagProvider
        {
            private const string _gameTilePrefix = "gametiles_";

            /// <summary>
            /// Matching uses "gametiles" with no underscore, while the returned tag is
            /// "gametiles_". So "gametiles_forest" and "gametilesx" both yield "gametiles_".
            /// </summary>
            protected override string TaggedBundlesPrefix
            {
                get
                {
                    return "gametiles";
                }
            }

            protected override string Tag
            {
                get
                {
                    return _gameTilePrefix;
                }
            }
        }

        private sealed class DefaultCollectablesAssetBundleTagProvider : BaseAssetBundleTagWithExclusionsProvider
        {
            private const string _collectablesBundlesPrefix = "collectables_";

            /// <summary>
            /// These names are matched as prefixes, so "collectables_scene_intro" is excluded too,
            /// while "collectables_gems" still gets "collectables".
            /// </summary>
            private static readonly string[] _excludedCollectablesBundles = new string[]
            {
                "collectables_embedded",
                "collectables_scene"
            };

            protected override string Tag
            {
                get
                {
                    return "collectables";
                }
            }

            /// <summary>
            /// The underscore is required, so a bundle named exactly "collectables" gets no tag.
            /// </summary>
            protected override string TaggedBundlesPrefix
            {
                get
                {
                    return _collectablesBundlesPrefix;
                }
            }

            protected override string[] ExcludedBundles
            {
                get
                {
                    return _excludedCollectablesBundles;
                }
            }
        }
    }
}
