/*
 * How a loyalty bonus cell's value is read, with Unknown at zero.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public enum LoyaltyBonusCellType
    {
        Unknown,
        X,
        Tick,
        Star,
        Percent,
        String
    }
}
