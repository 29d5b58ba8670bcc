/*
 * Extends the scheduled bonus with a list of tiers and a visit count. base.Read runs first, then
 * each element of the required tiers array is read into a new BonusTier.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class DailyReturnBonus : ScheduledBonus, IDailyReturnBonus
	{
		public new const string TypeId = "daily_bonus";

		private const string TiersKey = "tiers";
		private const string VisitsKey = "visits";

		public IEnumerable<IBonusTier> Tiers { get; private set; }

		public int VisitCount { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);

			var tiers = new List<IBonusTier>();

			foreach (IJSonObject subnode in input[TiersKey].ArrayItems)
			{
				var tier = new BonusTier();
				tier.Read(subnode);
				tiers.Add(tier);
			}

			// Tiers keeps the JSON order and is empty for an empty array.
			Tiers = tiers;

			VisitCount = input[VisitsKey].Int32Value;
		}
	}
}
