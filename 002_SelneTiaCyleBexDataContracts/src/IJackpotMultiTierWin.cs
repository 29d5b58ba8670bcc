/*
 * Multi-tier jackpot win: a maximum number of wins, the possible tier and fixed wins, and the tier
 * types and fixed-win ints that were awarded.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IJackpotMultiTierWin : IJackpotWin
    {
        int MaxNumberOfWins { get; }

        ICollection<IPossibleTierWin> PossibleTierWins { get; }

        ICollection<MultiTierType> TierWins { get; }

        ICollection<IPossibleFixedWin> PossibleFixedWins { get; }

        ICollection<int> FixedWins { get; }
    }
}
