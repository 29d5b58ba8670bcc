/*
 * A jackpot tier that adds its multi-tier type.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IJackpotMtjTier : IJackpotTier
    {
        MultiTierType MultiTierType { get; }
    }
}
