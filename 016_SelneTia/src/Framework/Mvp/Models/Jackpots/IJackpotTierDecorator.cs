/*
 * Declares one jackpot tier with display state: the underlying ITier, settable ticker and interval
 * values, and read-only qualification and scaling queries.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots.v2;

namespace SelneTia.Framework.Mvp.Models.Jackpots
{
    public interface IJackpotTierDecorator
    {
		ITier Tier { get; set; }
		long TickerValue { get; set; }
        string TickerName { get; set; }
		long IntervalStartValue { get; set; }
		long IntervalRange { get; set; }
		long TopupTickerValue { get; }
        bool HasValidStatus { get; }
        bool IsTickable { get; }
        int Position { get; }
        string Name { get; }
        string Hash { get; }
        long CurrentValue { get; }
        bool IsScalable { get; }
        IEnumerable<IRequirement> Requirements { get; }
        bool DoesQualify(long totalBet);
        /// <summary>
        /// Unlike GetHighestScalingFactor, this takes the game id as well as the line bet.
        /// </summary>
        long GetScalingFactorForBet(long lineBet, int gameId);
        long GetHighestScalingFactor();
    }
}
