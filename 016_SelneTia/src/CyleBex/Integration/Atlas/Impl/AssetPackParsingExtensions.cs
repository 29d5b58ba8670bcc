/*
 * Extension methods that turn the raw asset entries of a lobby or a season into parsed asset pack
 * manifests through AssetPackManifest.ParseManifest.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Assets;
using SelneTia.CyleBex.Integration.Jackpots.v2.Impl;

namespace SelneTia.CyleBex.Integration.Atlas.Impl
{
    public static class AssetPackParsingExtensions
    {
        public static IDictionary<string, IAssetPackManifest> GetAssetPacks(this ILobbyComponents lobby)
        {
            var manifests = new Dictionary<string, IAssetPackManifest>();

            foreach(var kvp in lobby.Assets)
            {
                // Keys are copied unchanged; Assets must not be null, or the foreach throws.
                manifests[kvp.Key] = AssetPackManifest.ParseManifest(kvp.Value);
            }

            return manifests;
        }

        public static ICollection<IAssetPackManifest> GetAssetPacks(this ISeason season)
        {
            var manifests = new List<IAssetPackManifest>();

            foreach(var manifest in season.Assets)
            {
                // The result list keeps the order of season.Assets.
                manifests.Add(AssetPackManifest.ParseManifest(manifest));
            }

            return manifests;
        }
    }
}
