/*
 * A jackpot template variant that adds a collection of jackpot tiers.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IInGameProgressiveJackpotTemplate : IJackpotTemplate
    {
        ICollection<IJackpotTier> Tiers { get; }
    }
}
