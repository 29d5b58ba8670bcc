/*
 * Wraps the sequence of lightning tiers that make up one reward set.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ILightningRewardSet
    {
        IEnumerable<ILightningTier> Tiers { get; }
    }
}
