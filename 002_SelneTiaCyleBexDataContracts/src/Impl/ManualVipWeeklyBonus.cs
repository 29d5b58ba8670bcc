/*
 * Manual bonus subtype that adds nothing beyond its hiding TypeId constant.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class ManualVipWeeklyBonus : ManualBonus, IManualVipWeeklyBonus
	{
		public new const string TypeId = "manual_vip_weekly_bonus";
	}
}
