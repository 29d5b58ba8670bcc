namespace SelneTia.CyleBex.Integration.Rewards
{
    using System.Collections.Generic;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Domains.Rewards;

    public interface IRewardsService
    {
        /// <summary>
        /// When source is null, no reward source is passed with the collection.
        /// </summary>
        IPromise Collect(IEnumerable<IReward> rewards, RewardSource? source = null);

        IRewardsReader Rewards { get; }

        // Refreshes all the types of rewards or selected types
        // Using types param is strongly advised when refreshing individual types when possible
        // since these calls are quite heavy.
        // Service does not have a way of refreshing individual types due to refreshing them
        // having to be all inside a single request and passing a null types param should be
        // a way of avoiding issues stemming from applying an empty collection.
        IPromise Refresh(IEnumerable<RewardSourceType> types = null);
    }
}
