/*
 * Derives strings from a game configuration: a logo texture path inside the game tile bundle, and
 * an alphanumeric alias with the variation text removed.
 */
using System.Text.RegularExpressions;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Games;

namespace SelneTia.Framework.Mvp.Models.Gdk
{
    public static class GameConfigurationExtension
    {
        /// <summary>
        /// A spritesheet named Foo gives gametiles_texture/Foo_Logo.
        /// </summary>
        private const string LogoTexturePathFormat = GameModel.GameTextureBundle + "/{0}_Logo";

        public static string GetLogoPath(this SelneTia.CyleBex.DataContracts.IGameConfiguration gameConfiguration)
        {
            return string.Format(LogoTexturePathFormat, gameConfiguration.SpritesheetName);
        }

        public static string GetAlias(this IGameConfiguration gameConfiguration)
        {
            // A null or empty variation is returned as it stands, and InternalName is not read.
            if (string.IsNullOrEmpty(gameConfiguration.Variation))
                return gameConfiguration.Variation;

            // Replace removes every occurrence, so InternalName wild_west_deluxe with Variation
            // deluxe gives wild_west_ and then wildwest.
            string aliasWithoutVariation = gameConfiguration.InternalName.Replace(gameConfiguration.Variation, string.Empty);
            return RemoveSpecialCharacters(aliasWithoutVariation);
        }

        private static string RemoveSpecialCharacters(string value)
        {
            return Regex.Replace(value, "[^A-Za-z0-9]+", string.Empty);
        }
    }
}
