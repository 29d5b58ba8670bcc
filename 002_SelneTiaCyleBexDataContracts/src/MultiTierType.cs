/*
 * Tier names used by IPossibleTierWin, with Unknown being zero.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public enum MultiTierType
    {
        Unknown,
        Mini,
        Mega,
        Grand
    }
}
