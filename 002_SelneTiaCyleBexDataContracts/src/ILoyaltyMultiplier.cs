/*
 * A float multiplier tied to a loyalty level by that level's id.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ILoyaltyMultiplier
    {
        int LoyaltyLevelId { get; }

        float Value { get; }
    }
}
