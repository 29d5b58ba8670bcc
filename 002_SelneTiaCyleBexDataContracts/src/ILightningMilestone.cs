/*
 * A milestone: an integer lightning amount and its rewards.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ILightningMilestone
    {
        int Amount { get; }

        IEnumerable<IReward> Rewards { get; }
    }
}
