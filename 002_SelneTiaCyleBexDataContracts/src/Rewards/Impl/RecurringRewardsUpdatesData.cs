/*
 * Parses a recurring rewards update reply. The ErrorableData base reads first. Then three optional
 * arrays, for drip packages, subscriptions and uncollected rewards, are each converted with
 * Json.ToArray into their concrete types. A missing key leaves that collection null rather than
 * empty, so callers must check for null.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Rewards.Impl
{
    internal class RecurringRewardsUpdatesData : ErrorableData, IRecurringRewardsUpdatesData
    {
        private const string DripPackagesKey = "drip_packages";
        private const string SubscriptionsKey = "subscriptions";
        private const string UncollectedRewardsKey = "uncollected_rewards";

        public IEnumerable<IDripPackage> DripPackages { get; private set; }
        public IEnumerable<ISubscription> Subscriptions { get; private set; }
        public IEnumerable<IUncollectedReward> UncollectedRewards { get; private set; }

        public override void Read(IJSonObject input)
        {
            // The base read runs before the conversions, so whatever ErrorableData takes from the
            // reply is already set even if a later array conversion throws.
            base.Read(input);

            if (input.Contains(DripPackagesKey))
            {
                DripPackages = Json.ToArray<IDripPackage, DataContracts.Impl.DripPackage>(DripPackagesKey, input);
            }
            if (input.Contains(SubscriptionsKey))
            {
                Subscriptions = Json.ToArray<ISubscription, DataContracts.Impl.Subscription>(SubscriptionsKey, input);
            }
            if (input.Contains(UncollectedRewardsKey))
            {
                UncollectedRewards = Json.ToArray<IUncollectedReward, DataContracts.Impl.UncollectedReward>(UncollectedRewardsKey, input);
            }
        }
    }
}
