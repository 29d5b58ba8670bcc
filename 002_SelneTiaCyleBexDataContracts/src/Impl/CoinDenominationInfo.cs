/*
 * Reads one coin denomination from JSON. The amount, an availability range and a visibility flag
 * are required. The multiplier and bet-up index are optional and stay null when their keys are
 * absent.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	public class CoinDenominationInfo : ICoinDenomination, IJSonReadable
	{
		/// <summary>
		/// The JSON keys are instance readonly fields, one for each key read below.
		/// </summary>
		private readonly string BetMultiplierKey = "bet_multiplier";
		private readonly string AvailableFromKey = "available_from";
		private readonly string AvailableToKey = "available_to";
		private readonly string DisplayKey = "display";
		private readonly string MinBetKey = "min_bet";
		private readonly string BetUpIndexKey = "bet_up_index";
		
		public int Amount { get; private set; }

		public int AvailableFrom { get; private set; }
		public int AvailableTo { get; private set; }
		public bool IsVisble { get; private set; }

		public float? BetMultiplier { get; private set; }

		public int? BetUpIndex { get; private set; }

		public void Read(IJSonObject input)
		{
			// Amount comes from the bet_multiplier key, not from a key named amount. BetMultiplier
			// below comes from min_bet.
			Amount = input[BetMultiplierKey].Int32Value;
			AvailableFrom = input[AvailableFromKey].Int32Value;
			AvailableTo = input[AvailableToKey].Int32Value;
			IsVisble = input[DisplayKey].BooleanValue;

			if (input.Contains(MinBetKey))
			{
				// The double is narrowed to float, so precision beyond float is lost.
				BetMultiplier = (float)input[MinBetKey].DoubleValue;
			}

			if (input.Contains(BetUpIndexKey))
			{
				BetUpIndex = input[BetUpIndexKey].Int32Value;
			}
		}
	}
}
