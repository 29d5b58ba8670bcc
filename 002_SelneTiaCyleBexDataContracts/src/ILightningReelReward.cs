/*
 * One center reel reward: the reward item and whether it triggers side reels.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ILightningReelReward
    {
        bool TriggerSideReels { get; }
        
        IReward Item { get; }
    }
}
