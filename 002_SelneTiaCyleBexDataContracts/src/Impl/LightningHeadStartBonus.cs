/*
 * Adds only a public type identifier to the Bonus base class, with no fields or reading of its
 * own.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class LightningHeadStartBonus : Bonus, ILightningHeadStartBonus
    {
        public const string TypeId = "lightning_headstart_bonus";
    }
}
