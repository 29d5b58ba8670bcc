using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// SAP jackpot template with its tiers.
    /// </summary>
    public interface IJackpotSapTemplate : IJackpotTemplate
    {
        ICollection<IJackpotTier> Tiers { get; }
    }
}
