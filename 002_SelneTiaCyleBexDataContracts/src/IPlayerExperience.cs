/*
 * XP as a long and level as an int.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IPlayerExperience
    {
        long Xp { get; }
        int Level { get; }
    }
}
