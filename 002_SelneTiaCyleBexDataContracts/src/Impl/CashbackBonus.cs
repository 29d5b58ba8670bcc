/*
 * Adds minimum and maximum collect values to the shared bonus fields. base.Read runs first, then
 * both values are read unconditionally from min_value and max_value.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CashbackBonus : Bonus, ICashbackBonus
	{
		/// <summary>
		/// new hides the base TypeId, so this subtype carries its own identifier.
		/// </summary>
		public new const string TypeId = "cashback_bonus";

		private const string MinCollectKey = "min_value";
		private const string MaxCollectKey = "max_value";

		public long MinCollectValue { get; private set; }
		public long MaxCollectValue { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);

			MinCollectValue = input[MinCollectKey].Int64Value;
			MaxCollectValue = input[MaxCollectKey].Int64Value;
		}
	}
}
