/*
 * A recurring reward package: its id, an expiration given as a TimeUnit type and an integer
 * period, and its recurring rewards.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IRecurringRewardPackage
    {
        int RecurringRewardId { get; }

        TimeUnit ExpirationType { get; }

        int ExpirationPeriod { get; }

        IEnumerable<IRecurringReward> RecurringRewards { get; }
    }
}
