/*
 * Reads a bet level and a topups object into a map from tier number to amount. Each topups key
 * goes through int.Parse, so a non-numeric key throws.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class JackpotWinTopups : IJackpotWinTopups, IJSonReadable
	{
		public long BetLevel { get; private set; }

		public IDictionary<int, long> TopupsPerTier { get; private set; }


		public void Read(IJSonObject input)
		{
			BetLevel = input["bet_level"].Int64Value;

			TopupsPerTier = new Dictionary<int, long>();

			foreach(var topup in input["topups"].ObjectItems)
			{
				TopupsPerTier[int.Parse(topup.Key)] = topup.Value.Int64Value;
			}
		}
	}
}
