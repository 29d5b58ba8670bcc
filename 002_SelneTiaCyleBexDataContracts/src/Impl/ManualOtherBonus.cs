/*
 * Manual bonus subtype whose only addition is its own TypeId constant.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class ManualOtherBonus : ManualBonus, IManualOtherBonus
	{
		public new const string TypeId = "manual_other_bonus";
	}
}
