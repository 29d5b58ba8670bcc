/*
 * Identifies one collected reward by its integer id alone.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IRewardCollectedData
    {
        int Id { get; }
    }
}
