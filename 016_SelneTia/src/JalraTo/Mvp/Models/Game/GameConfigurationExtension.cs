using SelneTia.CyleBex.DataContracts;
using System.Text.RegularExpressions;

namespace SelneTia.JalraTo.Mvp.Models.Game
{
    public static class GameConfigurationExtension
    {
        private const string LogoTextureAtlasPathFormat = "gametiles_{0}_textures_atlas/Tile_{1}";
        private const string LogoTextureNameFormat = "{0}_logo";

        /// <summary>
        /// The atlas folder uses the lowercased spritesheet name and the tile uses the original
        /// case, e.g. "Foo" gives "gametiles_foo_textures_atlas/Tile_Foo".
        /// </summary>
        public static string GetLogoAtlasPath(this IGameConfiguration gameConfiguration)
        {
            // Throws if SpritesheetName is null.
            return string.Format(LogoTextureAtlasPathFormat, gameConfiguration.SpritesheetName.ToLower(), gameConfiguration.SpritesheetName);
        }

        public static string GetLogoAssetName(this IGameConfiguration gameConfiguration)
        {
            return string.Format(LogoTextureNameFormat, gameConfiguration.SpritesheetName);
        }

        /// <summary>
        /// A description of the regular expression:
        ///
        /// Match a character NOT in the set: [A-Za-z0-9]
        ///    A character in the range between “A” and “Z” «[A-Z]»
        ///    A character in the range between “a” and “z” «[a-z]»
        ///    A character in the range between “0” and “9” «[0-9]»
        ///
        /// one or more repetitions «+»
        /// </summary>
        private static string RemoveSpecialCharacters(string value)
        {
            // A string made only of special characters becomes empty.
            return Regex.Replace(value, "[^A-Za-z0-9]+", string.Empty);
        }

    }
}
