/*
 * Mission condition kinds, with Unknown at zero for unset values.
 */
namespace SelneTia.CyleBex.DataContracts.Missions
{
    public enum ConditionType
    {
        Unknown,
        BigWinMultiplier,
        SymbolIds,
        Win,
        Wager
    }
}
