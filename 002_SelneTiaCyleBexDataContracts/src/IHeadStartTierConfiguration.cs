/*
 * One head-start tier: its id, its name and a lightning amount as a long.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IHeadStartTierConfiguration
    {
        int TierId { get; }

        string TierName { get; }

        long LightningAmount { get; }
    }
}
