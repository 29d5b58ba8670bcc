/*
 * Outcome of a lightning bonus round: center reel rewards, each able to trigger side reels, side
 * reel rewards, per-spin records, the center prize id, and full-set rewards with HasFullReelSet
 * kept as its own flag.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ILightningBonusResultData
    {
        ICollection<ILightningReelReward> CenterReelRewards { get; }
        
        ICollection<IReward> SideReelRewards { get; }
        
        ICollection<IReelSpins> Spins { get; }
        
        int CenterReelPrizeId { get; }
        
        ICollection<IReward> FullReelSetRewards { get; }

        bool HasFullReelSet { get; }
    }
}
