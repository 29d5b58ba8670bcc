/*
 * A user subscription: ids, next billing date, status, recurring rewards and a nullable time to
 * the next reward, where null must be told apart from a zero TimeSpan.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ISubscription
    {
        int UserSubscriptionId { get; }

        string CatalogId { get; }

        string ProductId { get; }

        DateTime NextBillingDate { get; }

        SubscriptionStatus Status { get; }

        TimeSpan? TimeToNextReward { get; }

        IEnumerable<IRecurringReward> RecurringRewards { get; }
    }
}
