using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Topups per tier for a bet level.
    /// </summary>
    public interface IJackpotWinTopups
    {
        long BetLevel { get; }

        /// <summary>
        /// Tier position, amount (topup)
        /// </summary>
        IDictionary<int, long> TopupsPerTier { get; }
    }
}
