/*
 * Individual or group contribution, with Unknown being zero.
 */
namespace SelneTia.CyleBex.DataContracts.Missions
{
    public enum ContributionType
    {
        Unknown,
        Individual,
        Group
    }
}
