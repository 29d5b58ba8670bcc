/*
 * Picks the spritesheet name a game should use, falling back to a default name when the debug
 * console is enabled and no bundle matches.
 */
using System.Linq;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Data.Game
{
    public static class SpriteSheetUtility
    {
        private const string FallbackSpritesheetName = "default";

        private static bool IsDefaultSpriteSheetFallbackSupported =>
            ApplicationConfigurationStorage.Instance.DebugConsoleEnabled;

        public static string GetSpritesheetNameOrFallback(IGameConfiguration game)
        {
            // With the debug console off, the configured name is returned unchecked, even if it is
            // null.
            if (!IsDefaultSpriteSheetFallbackSupported)
            {
                return game.SpritesheetName;
            }

            var bundleExists = false;
            var searchPattern = game.SpritesheetName?.ToLower();
            if (!string.IsNullOrEmpty(searchPattern))
            {
                // Case-insensitive substring match: a name "reels" matches a bundle named
                // "Game_Reels_HD".
                bundleExists = AssetBundleInventory.Instance.Items.Any(
                    x => x.Name.ToLower().Contains(searchPattern));
            }

            if (!bundleExists)
            {
                return FallbackSpritesheetName;
            }

            return game.SpritesheetName;
        }
    }
}
