/*
 * Mini bonus result: reel rewards, reel prize ids and full-reel-set rewards; ReelPrizes holds
 * nullable ints, so an entry may be null.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IMiniBonusResultData
    {
        ICollection<IReward> ReelRewards { get; }

        ICollection<int?> ReelPrizes { get; }

        ICollection<IReward> FullReelSetRewards { get; }
    }
}
