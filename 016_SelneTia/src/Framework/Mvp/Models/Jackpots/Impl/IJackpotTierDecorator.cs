using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots.v2;

namespace SelneTia.Framework.Mvp.Models.Jackpots.Impl
{
	/// <summary>
	/// A jackpot tier with the value its ticker shows.
	/// </summary>
	public interface IJackpotTierDecorator
	{
		ITier Tier { get; set; }
		long TickerValue { get; set; }
		long IntervalStartValue { get; set; }
		long IntervalRange { get; set; }
		bool IsTickable { get; }

		int Position { get; }
		string Name { get; }
		string Hash { get; }
		long CurrentValue { get; }
		long TopupTickerValue { get; }
		bool IsScalable { get; }
		IEnumerable<IRequirement> Requirements { get; }

		bool DoesQualify(long totalBet);
		long GetScalingFactorForBet(long lineBet, int gameId);
		long GetHighestScalingFactor();
	}
}
