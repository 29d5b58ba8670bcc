/*
 * Prize kinds, coins or vault, with Unknown as zero.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public enum RewardPrizeType
    {
        Unknown,
        Coins,
        Vault
    }
}
