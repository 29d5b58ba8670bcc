using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Push message carrying uncollected rewards with the refreshed player state.
    /// </summary>
    public interface ICollectRewardPush
    {
        /// <summary>
        /// List of uncollected rewards
        /// </summary>
        IEnumerable<IUncollectedReward> Rewards { get; }

        IPlayer User { get; }
    }
}
