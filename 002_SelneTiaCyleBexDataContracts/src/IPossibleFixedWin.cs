/*
 * A possible fixed win: type, value, a qualification flag and the allocated item.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IPossibleFixedWin
    {
        string Type { get; }

        long Value { get; }

        bool IsQualified { get; }

        IAllocatedItem AllocatedItem { get; }
    }
}
