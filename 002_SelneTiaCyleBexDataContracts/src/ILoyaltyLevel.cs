/*
 * A loyalty level's id, name and the points needed to unlock it.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ILoyaltyLevel
    {
        int Id { get; }

        string Name { get; }

        long PointsToUnlock { get; }
    }
}
