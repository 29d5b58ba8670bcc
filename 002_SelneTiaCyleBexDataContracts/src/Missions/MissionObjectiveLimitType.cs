/*
 * Kinds of objective limit; SpinCount is the only one besides the default Unknown.
 */
namespace SelneTia.CyleBex.DataContracts.Missions
{
    public enum MissionObjectiveLimitType
    {
        Unknown,
        SpinCount
    }
}
