/*
 * Wraps uncollected rewards under the name Rewarded.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IRewardsData
    {
        IEnumerable<IUncollectedReward> Rewarded { get; }
    }
}
