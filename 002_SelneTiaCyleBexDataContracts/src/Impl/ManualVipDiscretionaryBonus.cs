/*
 * Manual bonus subtype distinguished only by the TypeId it declares.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class ManualVipDiscretionaryBonus : ManualBonus, IManualVipDiscretionaryBonus
	{
		public new const string TypeId = "manual_vip_discretionary_bonus";
	}
}
