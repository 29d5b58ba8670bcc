/*
 * Reads a league tier id and a float multiplier. Both keys are read without a Contains check, so
 * the input must carry them.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	public class LeaguesMultiplier : ILeaguesMultiplier, IJSonReadable
	{
		private const string TierIdKey = "tier_id";
		private const string ValueKey = "value";

		public int TierId { get; private set; }
		public float Value { get; private set; }

		public void Read(IJSonObject input)
		{
		    TierId = input [TierIdKey].Int32Value;
            Value = input [ValueKey].SingleValue;
		}
	}
}
