using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// WAP jackpot template with its tiers.
    /// </summary>
    public interface IJackpotWapTemplate : IJackpotTemplate
    {
        ICollection<IJackpotTier> Tiers { get; }
    }
}
