/*
 * Objective progress states, ordered from not started to completed, with Unknown as the default.
 */
namespace SelneTia.CyleBex.DataContracts.Missions
{
    public enum MissionObjectiveStatusType
    {
        Unknown,
        NotStarted,
        InProgress,
        Completed
    }

}
