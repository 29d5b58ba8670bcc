/*
 * Multi-tier jackpot template that adds mobile assets, tiers typed as multi-tier tiers, and an
 * assets XML string.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IJackpotMultiTierTemplate : IJackpotTemplate
    {
        ICollection<IJackpotMobileAsset> MobileAssets { get; }

        ICollection<IJackpotMtjTier> Tiers { get; }

        string AssetsXml { get; }
    }
}
