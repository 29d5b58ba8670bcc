/*
 * One upsale wheel segment: id, integer multiplier, color and segment type.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IUpsaleWheelMultiplier
    {
        int Id { get; }

        int Multiplier { get; }

        string Color { get; }

        string SegmentType { get; }
    }
}
