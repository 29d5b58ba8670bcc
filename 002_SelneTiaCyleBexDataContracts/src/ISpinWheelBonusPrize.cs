/*
 * A wheel segment's prize amount and its segment type string.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ISpinWheelBonusPrize
    {
        long Amount { get; }

        string SegmentType { get; }
    }
}
