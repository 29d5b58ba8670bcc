/*
 * A float multiplier together with an XP amount as a long.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IRewardMultiplierInfo
    {
        float Multiplier { get; }
        
        long Xp { get; }
    }
}
