/*
 * Kinds of objective target; Incremental is the only named kind beyond the default Unknown.
 */
namespace SelneTia.CyleBex.DataContracts.Missions
{
    public enum MissionObjectiveTargetType
    {
        Unknown,
        Incremental
    }
}
