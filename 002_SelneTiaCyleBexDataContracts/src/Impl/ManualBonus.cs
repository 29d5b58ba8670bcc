/*
 * Abstract base for manual bonuses. A bonus is ready whenever its amount is positive, regardless
 * of collection state.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal abstract class ManualBonus : Bonus, IManualBonus
	{
		public bool IsReady
		{
			get { return Amount > 0; }
		}
	}
}
