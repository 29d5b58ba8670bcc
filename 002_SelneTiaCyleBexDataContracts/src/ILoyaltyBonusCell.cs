/*
 * One cell's string value for a loyalty level, with Type telling how to read it.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ILoyaltyBonusCell
    {
        int LoyaltyLevelId { get; }

        string Value { get; }

        LoyaltyBonusCellType Type { get; }
    }
}
