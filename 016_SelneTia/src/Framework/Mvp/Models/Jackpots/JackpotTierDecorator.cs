/*
 * Holds one server tier together with its displayed ticker state; the ticker starts at the tier's
 * starting fund, and the games store fills in the interval fields.
 */
namespace SelneTia.Framework.Mvp.Models.Jackpots
{
	using SelneTia.CyleBex.Domain.Jackpots.v2;

	public class JackpotTierDecorator : IJackpotTierDecorator
	{
		public JackpotTierDecorator(IJackpotGameTier jackpotGameTier)
		{
			Tier = jackpotGameTier;
			TickerValue = Tier.StartingFund;
			TickerName = Tier.Name;
		}

		public IJackpotGameTier Tier { get; set; }
		public long TickerValue { get; set; }

		public string TickerName { get; set; }

		public long IntervalStartValue { get; set; }
		public long IntervalRange { get; set; }

		/// <summary>
		/// Adds the tier's top-up at the maximum bet to the current ticker value.
		/// </summary>
		public long TopupTickerValue => TickerValue + Tier.GetTopupForBet(long.MaxValue);
		public bool HasValidStatus => Tier.HasValidStatus;
	}
}
