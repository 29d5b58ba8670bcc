/*
 * Declares a tier's template type and starting fund, plus settable value, ticker value and
 * interval fields.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Jackpots
{
	public interface ITickableTier
	{
		JackpotTemplateType Type { get; }
		
		long StartingFund { get; }
		
		long Value { get; set; }
		
		long TickerValue { get; set; }

		long IntervalStartValue { get; set; }

		long IntervalRange { get; set; }
	}
}
