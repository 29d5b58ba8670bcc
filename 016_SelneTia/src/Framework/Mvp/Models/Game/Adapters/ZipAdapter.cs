/*
 * Turns a game configuration or a common provider asset into an IGameZipAsset that pairs the
 * remote download URL and file signature with local paths. Both Adapt overloads share the private
 * path helpers. The zip always goes to packages/name.zip, and the unpacked content goes to
 * games/name or provider/name, chosen by asset type. Only the game overload sets ID.
 */
using System.IO;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Game.Data.Impl;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Game.Adapters
{
    /// <summary>
    /// Maps game and provider packages to paths under UnityEngine.Application.persistentDataPath.
    /// </summary>
    public class ZipAdapter
    {
        public const string GameFileLocation = "games";
        public const string ProviderFileLocation = "provider";
        public const string ZipFileLocation = "packages";
        public const string ZipExtension = ".zip";

        public ZipAdapter()
        {
        }

        /// <summary>
        /// The name comes from game.GetAlias(), not from the game ID, and it drives both local
        /// paths.
        /// </summary>
        public static IGameZipAsset Adapt(IGameConfiguration game)
        {
            var zipFile = new GameZipAsset();

            zipFile.Name = game.GetAlias();
            zipFile.Signature = game.Asset.FileSignature;
            zipFile.DownloadUrl = game.Asset.Url;
            zipFile.LocalZipUrl = GetZipUrl(zipFile.Name);
            zipFile.LocalRawUrl = GetRawUrl(GameAssetType.Game, zipFile.Name);
            zipFile.LocalRawDirectoryUrl = GetRawDirectoryUrl(GameAssetType.Game);
            zipFile.Type = GameAssetType.Game;
            zipFile.ID = game.GameId;

            return zipFile;
        }

        /// <summary>
        /// The name is the provider string, and ID is left at its default.
        /// </summary>
        public static IGameZipAsset Adapt(ICommonAsset common)
        {
            var zipFile = new GameZipAsset();

            zipFile.Name = common.Provider;
            zipFile.Signature = common.FileSignature;
            zipFile.DownloadUrl = common.Url;
            zipFile.LocalZipUrl = GetZipUrl(zipFile.Name);
            zipFile.LocalRawUrl = GetRawUrl(GameAssetType.Provider, zipFile.Name);
            zipFile.LocalRawDirectoryUrl = GetRawDirectoryUrl(GameAssetType.Provider);
            zipFile.Type = GameAssetType.Provider;

            return zipFile;
        }

        /// <summary>
        /// The zip folder is shared by games and providers, so the path depends only on the name:
        /// "slots" becomes persistentDataPath/packages/slots.zip.
        /// </summary>
        static string GetZipUrl(string name)
        {
            return
                Combine(
                    UnityEngine.Application.persistentDataPath,
                    Combine(ZipFileLocation,
                        name + ZipExtension));
        }

        static string GetRawUrl(GameAssetType type, string name)
        {
            return Combine(GetRawDirectoryUrl(type), name);
        }

        /// <summary>
        /// Any type other than Game falls through to the provider folder.
        /// </summary>
        static string GetRawDirectoryUrl(GameAssetType type)
        {
            if (type == GameAssetType.Game)
            {
                return Combine(UnityEngine.Application.persistentDataPath, GameFileLocation);
            }
            else
            {
                // Provider
                return Combine(UnityEngine.Application.persistentDataPath, ProviderFileLocation);
            }
        }

        /// <summary>
        /// Path.Combine joins the segments with the platform's directory separator.
        /// </summary>
        private static string Combine(params string[] assets)
        {
            return Path.Combine(assets);
        }
    }
}
