/*
 * Errorable update carrying three sequences: drip packages, subscriptions and uncollected rewards.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IRecurringRewardsUpdatesData : IErrorableData
    {
        IEnumerable<IDripPackage> DripPackages { get; }

        IEnumerable<ISubscription> Subscriptions { get; }

        IEnumerable<IUncollectedReward> UncollectedRewards { get; }
    }
}
