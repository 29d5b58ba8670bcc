/*
 * Pushed mission progress payload bundling the updated objectives, the player and the rewards
 * data, all read-only.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.DataContracts.Missions
{
    public interface IMissionProgressPush
    {
        ICollection<IMissionObjective> Objectives { get; }

        IPlayer User { get; }

        IRewardsData Rewards { get; }
    }

}
