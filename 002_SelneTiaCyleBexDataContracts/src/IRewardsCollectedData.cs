/*
 * Errorable reply listing collected rewards by id, with the player.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IRewardsCollectedData : IErrorableData
    {
        IEnumerable<IRewardCollectedData> CollectedRewards { get; }

        IPlayer User { get; }
    }
}
