/*
 * Play-now selection logic kinds, with Unknown being zero.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public enum PlayNowLogicType
    {
        Unknown,
        RandomAllGames,
        RandomMissionsOnly,
        LowestRankingObjective,
        HighestProgressObjective,
    }
}
