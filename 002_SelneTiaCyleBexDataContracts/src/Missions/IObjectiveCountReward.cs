/*
 * Pairs an objective count with the rewards tied to that count, read-only.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.DataContracts.Missions
{
    public interface IObjectiveCountReward
    {
        int Count { get; }

        IEnumerable<IReward> Rewards { get; }
    }
}
