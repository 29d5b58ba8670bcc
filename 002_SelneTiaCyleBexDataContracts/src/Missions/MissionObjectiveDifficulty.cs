/*
 * Objective difficulty levels; Unknown comes first, so it is the default value.
 */
namespace SelneTia.CyleBex.DataContracts.Missions
{
    public enum MissionObjectiveDifficulty
    {
        Unknown,
        Easy,
        Medium,
        Hard
    }
}
