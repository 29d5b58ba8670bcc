/*
 * Kinds of requirement; Default is zero, the value of an unset field.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
    public enum RequirementType
    {
        Default,
        LightningTier,
        Win,
        Wager,
        BigWinMultiplier,
    }
}
