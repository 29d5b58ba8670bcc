/*
 * Plain data holder that JackpotsService fills when another player's jackpot win is pushed,
 * joining the raw win info with the looked-up tiers, template type and Lightning Link flags.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Integration.Jackpots.v2.Impl
{
    class WinInfoNotification : IWinInfoNotification
    {
        public IJackpotWinInfo WinInfo { get; set; }

        public JackpotTemplateType Type { get; set; }

        public IJackpotTier WinningTier { get; set; }

        /// <summary>
        /// Tier is the domain tier taken from the jackpot, whereas WinningTier is the manager's
        /// tier for the same template and position.
        /// </summary>
        public Domains.Jackpots.v2.ITier Tier { get; set; }

        public bool IsLightningLinkJackpot { get; set; }

        public bool IsLightningLinkGame { get; set; }
    }
}
