/*
 * Fills one bonus tier from JSON. end and total may be JSON null, and the per-unit amount comes
 * from either a per_day or a per_friend key.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class BonusTier : IBonusTier
	{
		public long Start { get; private set; }
		public long? End { get; private set; }
		public long? Total { get; private set; }
		public long? PerUnit { get; private set; }
		public bool Current { get; private set; }
		public int Number { get; private set; }
		public void Read(IJSonObject input)
		{
			Start = input["start"].Int64Value;
			End = input["end"].IsNull
				? null
				: (long?) input["end"].Int64Value;

			Total = input["total"].IsNull
				? null
				: (long?) input["total"].Int64Value;

			Current = input["current"].BooleanValue;
			Number = input["number"].Int32Value;

			// Reset first, so a tier with neither key ends with null. per_day wins because of the
			// early return: per_day 100 with per_friend 20 gives PerUnit 100.
			PerUnit = null;
			if (input.Contains("per_day") && !input["per_day"].IsNull)
			{
				PerUnit = input["per_day"].Int64Value;
				return;
			}

			if (input.Contains("per_friend") && !input["per_friend"].IsNull)
			{
				PerUnit = input["per_friend"].Int64Value;
			}
		}
	}
}
