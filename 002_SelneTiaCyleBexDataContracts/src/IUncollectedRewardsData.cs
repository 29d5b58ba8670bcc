using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Contract for the uncollected rewards.
    /// </summary>
    public interface IUncollectedRewardsData : IErrorableData
    {
        /// <summary>
        /// Rewards still waiting to be collected.
        /// </summary>
        IEnumerable<IUncollectedReward> UncollectedRewards { get; }
    }
}
