/*
 * A possible tier win at a position, with value, qualification flag and tier type.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IPossibleTierWin
    {
        int Position { get; }

        long Value { get; }

        bool IsQualified { get; }

        MultiTierType MultiTierType { get; }
    }
}
