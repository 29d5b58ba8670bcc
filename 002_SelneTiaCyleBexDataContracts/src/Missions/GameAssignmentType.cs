/*
 * Whether a mission covers all games or a listed set; Unknown is zero.
 */
namespace SelneTia.CyleBex.DataContracts.Missions
{
    public enum GameAssignmentType
    {
        Unknown,
        All,
        List
    }
}
