using SelneTia.CyleBex.DataContracts.Assets;
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots.v2.Impl;

namespace SelneTia.CyleBex.Domains.Jackpots.v2
{
    /// <summary>
    /// Manages retrieval of asset packs, given a template id.
    /// </summary>
    /// <remarks>
    /// Although the Domain is expected to be created by Voyager, this is given to the client app such that
    /// it is not visible to any of Voyager's data structures. We expect that only the domain manager (as
    /// driver of this AssetsProvider) will use a caching mechanism, but AssetsProvider can be called
    /// whenever the app shall require.
    /// 
    /// It is in AssetsProvider's best interest to cache manifests as they only need to be parsed once.
    /// </remarks>
    public class AssetsProvider
    {
        private IDictionary<int, IAssetPackManifest> _cachedManifests;
        private IDictionary<int, Jackpot> _jackpots;

        internal IDictionary<int, Jackpot> Jackpots
        {
            get
            {
                return _jackpots;
            }
            set
            {
                _jackpots = value;
                // Replacing the jackpots drops all cached manifests, so stale parses are never
                // served for a new set.
                _cachedManifests = new Dictionary<int, IAssetPackManifest>();
            }
        }

        /// <summary>
        /// Object responsible for parsing out an asset pack manifest into structured form.
        /// </summary>
        public Func<string, IAssetPackManifest> ManifestParser;

        /// <summary>
        /// Retrieves an asset pack manifest for the provided template id.
        /// </summary>
        /// <returns>
        /// Null if a ManifestParser has not been provided, or if the template id does not exist, or
        /// if the jackpot template is not on version TwoPointOne.
        /// </returns>
        public IAssetPackManifest GetAssetPackManifest(int templateId)
        {
            // This throws if Jackpots has never been assigned, because the cache is only created
            // in that setter.
            if (_cachedManifests.ContainsKey(templateId)) return _cachedManifests[templateId];
            if (ManifestParser != null && Jackpots.TryGetValue(templateId, out Jackpot payload))
            {
                // Jackpot template is checked to make sure it is a v2.1 jackpot template. AssetsXml may
                // not be valid for v2.0 templates.
                if (payload.Template is IJackpotMultiTierTemplate template)
                {
                    // The parser is only called once for each template. A null result is cached
                    // too and returned from then on.
                    _cachedManifests[templateId] = ManifestParser(template.AssetsXml);
                    return _cachedManifests[templateId];
                }
            }

            return null;
        }

        /// <summary>
        /// This single shared instance is returned to every caller, so adding to it would affect
        /// later empty results.
        /// </summary>
        private readonly ICollection<IJackpotMobileAsset> EmptyAssets = new List<IJackpotMobileAsset>();

        /// <summary>
        /// Retrieves the mobile-prepared assets based on the provided template id.
        /// </summary>
        /// <returns>
        /// An empty collection if the template id does not exist or the template is not multi-tier-
        /// compatible.
        /// </returns>
        public ICollection<IJackpotMobileAsset> GetMobileAssets(int templateId)
        {
            if (Jackpots.TryGetValue(templateId, out Jackpot payload))
            {
                if (payload.Template is IJackpotMultiTierTemplate template)
                {
                    // The template's own collection is returned without copying.
                    return template.MobileAssets;
                }
            }

            return EmptyAssets;
        }
    }
}
