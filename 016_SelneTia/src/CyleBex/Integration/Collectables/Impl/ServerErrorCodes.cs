/*
 * Holds the two numeric server error codes used by the collectables integration, as compile-time
 * constants.
 */
namespace SelneTia.CyleBex.Integration.Collectables.Impl
{
    using SelneTia.CyleBex.Collectables.Model;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Domains.Collectables;
    using SelneTia.CyleBex.DataContracts.Collectables;
    using SelneTia.CyleBex.Infrastructure;
    using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
    using SelneTia.CyleBex.Integration.Rewards;
    using SelneTia.CyleBex.Integration.Session;
    using SelneTia.CyleBex.Integration.Session.Impl;
    using SelneTia.CyleBex.Integration.User;
    using SelneTia.CyleBex.Domains.Collectables.Impl;
    using SelneTia.CyleBex.Domains.Rewards;

    /// <summary>
    /// Static and internal: only constants, no instances, and visible inside this assembly only.
    /// </summary>
    internal static class ServerErrorCodes
    {
        /// <summary>
        /// Code 701, which by its name signals the feature is switched off.
        /// </summary>
        public const int FeatureDisabled = 701;
        /// <summary>
        /// Code 702, which by its name signals there is no active season.
        /// </summary>
        public const int NoActiveSeason = 702;
    }
}
