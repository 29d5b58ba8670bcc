/*
 * A float multiplier paired with the XP required for it.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IXpMultiplier
    {
        float Value { get; }

        long XpRequired { get; }
    }
}
