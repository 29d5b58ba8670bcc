using SelneTia.CyleBex.Domain.Jackpots.v2;

namespace SelneTia.Framework.Mvp.Models.Jackpots
{
    public interface IJackpotTierDecorator
    {
		IJackpotGameTier Tier { get; set; }
		long TickerValue { get; set; }
        string TickerName { get; set; }
		long IntervalStartValue { get; set; }
		long IntervalRange { get; set; }
		/// <summary>
		/// The only read-only ticker member, so it cannot be assigned like the others.
		/// </summary>
		long TopupTickerValue { get; }
        bool HasValidStatus { get; }
    }
}
