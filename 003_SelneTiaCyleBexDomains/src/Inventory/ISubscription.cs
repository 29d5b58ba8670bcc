/*
 * Read-only view of a subscription. It exposes status, next billing date, time to the next reward,
 * recurring rewards, ids, product and catalog, and remaining time. Events fire on update, on
 * status change and when the next billing date or reward is reached.
 */
namespace SelneTia.CyleBex.Domains.Inventory
{
    using System;
    using System.Collections.Generic;
    using DataContracts;

    public interface ISubscription
    {
        event Action Updated;

        SubscriptionStatus Status { get; }

        event Action StatusChanged;

        DateTime? NextBillingDate { get; }

        TimeSpan? TimeToNextReward { get; }

        IEnumerable<IRecurringReward> RecurringRewards { get; }

        int UserSubscriptionId { get; }

        event Action NextBillingDateReached;

        event Action NextRewardReached;

        TimeSpan RemainingTime { get; }

        string ProductId { get; }

        string CatalogId { get; }
    }
}
