/*
 * Debug commands that make the asset bundle scheduler fake an out-of-disk-space failure for some
 * game tile bundles. Each command hands the scheduler a predicate over asset names, or null to
 * clear it. The two stored predicates split names by whether they contain "textures", so texture
 * bundles and prefab bundles can be failed separately.
 */
using System;
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Debugging;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Debugging;
using SelneTia.Framework.Debugging;
using UnityEngine;

namespace JalraTo.Debugging.Commands
{
    public class AssetBundleSchedulerDiskSpaceDebugCommand : DebugCommand
    {
        /// <summary>
        /// The match is an ordinal, case-sensitive substring test, so "tile_textures_01" matches
        /// and "tile_Textures_01" does not.
        /// </summary>
        private static readonly Func<string, bool> _selectorGameTileTextures = (assetName) => assetName.Contains("textures");
        /// <summary>
        /// This is the exact complement of the texture selector, so every non-null name matches
        /// exactly one of the two.
        /// </summary>
        private static readonly Func<string, bool> _selectorGameTile = (assetName) => !assetName.Contains("textures");
        
        [CommandHandler(Group = "Tile Download", Description = "Fail GameTile Texture bundles")]
        public void StartFailGameTileTextureBundles()
        {
            DebugAssetBundleScheduler.SetFakeOutOfDiskSpacePredicate(_selectorGameTileTextures);
        }
        
        [CommandHandler(Group = "Tile Download", Description = "Fail GameTile Prefab bundles")]
        public void StartFailGameTilePrefabBundles()
        {
            DebugAssetBundleScheduler.SetFakeOutOfDiskSpacePredicate(_selectorGameTile);
        }

        [CommandHandler(Group = "Tile Download", Description = "Clear GameTile failures")]
        public void StopFailGameTiles()
        {
            // Passing null in place of a predicate ends the faked failures.
            DebugAssetBundleScheduler.SetFakeOutOfDiskSpacePredicate(null);
        }
    }
}
