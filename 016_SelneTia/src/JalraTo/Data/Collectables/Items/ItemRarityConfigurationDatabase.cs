/*
 * Database of item rarity UI configurations that exposes combined, sprite-only and other asset
 * path lists across all configurations, so it can be loaded as a mixed asset collection. Each list
 * is built on first read by flattening every configuration's paths and removing duplicates, then
 * reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Data;
using SelneTia.JalraTo.Data.Assets;
using UnityEngine;

namespace SelneTia.JalraTo.Data.Collectables.Items
{
    [CreateAssetMenu(fileName = "ItemRarityConfigurationDatabase", menuName = "SelneTia/Collectables/Items/Rarity Configurations")]
    public sealed class ItemRarityConfigurationDatabase : AssetConfigurationDatabase<ItemRarityUIConfiguration, int>, IMixedAssetUrlCollection
    {
        /// <summary>
        /// These lists start empty and are filled once by GetOrCreateCache; an empty list means the
        /// list has not been built yet.
        /// </summary>
        private readonly List<string> _assetPaths = new List<string>();
        private readonly List<string> _otherAssetPaths = new List<string>();

        private readonly List<string> _spriteAssetPaths = new List<string>();

        public IEnumerable<string> AssetPaths
        {
            get
            {
                return GetOrCreateCache(
                    _assetPaths,
                    config => config.AssetPaths);
            }
        }

        public IEnumerable<string> SpriteAssetPaths
        {
            get
            {
                return GetOrCreateCache(
                    _spriteAssetPaths,
                    config => config.SpriteAssetPaths);
            }
        }

        public IEnumerable<string> OtherAssetPaths
        {
            get
            {
                return GetOrCreateCache(
                    _otherAssetPaths,
                    config => config.OtherAssetPaths);
            }
        }

        private List<string> GetOrCreateCache(
            List<string> memberList,
            Func<ItemRarityUIConfiguration, IEnumerable<string>> selector)
        {
            if (memberList == null)
            {
                throw new ArgumentException("member list is null!");
            }

            // A count of zero is the marker for an unbuilt list, so if the configurations yield no
            // paths, the selection runs again on every read.
            if (memberList.Count == 0)
            {
                // Distinct keeps a path shared by several rarities only once; for example, two
                // rarities that use the same stars prefab contribute it a single time.
                var paths = Configurations
                    .SelectMany(selector)
                    .Distinct()
                    .ToArray();

                memberList.AddRange(paths);
            }

            return memberList;
        }
    }
}
