/*
 * Jackpot mobile asset types Sd and Hd, with Unknown at zero.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public enum JackpotMobileAssetType
    {
        Unknown,
        Sd,
        Hd
    }
}
