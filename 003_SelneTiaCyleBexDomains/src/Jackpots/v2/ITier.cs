/*
 * Read-only view of one jackpot tier: its template type, link type, display settings, current
 * value, notification threshold and requirements, plus bet-based calculations. The four
 * Get...ForBet methods share the same optional arguments, so omitting them passes Int64.MaxValue
 * and a null gameId.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Jackpots.v2 {
	public interface ITier {

		JackpotDisplayType DisplayType { get; }
		bool IsScalable { get; }

		LinkType LinkType { get; }
		JackpotTemplateType Type { get; }

		int Position { get; }
		string Name { get; }
		long StartingFund { get; }
		long CurrentValue { get; }
		INotificationThreshold CurrentNotificationThreshold { get; }
		bool HasValidStatus { get; }
		string Hash { get; }
		bool IsLinked { get; }

		/// <summary>
		/// Marked obsolete; callers are warned to use LinkType instead.
		/// </summary>
		[Obsolete("Use LinkType")]
		bool IsLightningLink { get; }

		bool DoesQualify(long totalBet);

		/// <summary>
		/// These four methods take betPerLine, while DoesQualify takes totalBet.
		/// </summary>
		long GetTopupForBet(long betPerLine=Int64.MaxValue, int? gameId=null);

		long GetScaledValueForBet(long betPerLine=Int64.MaxValue, int? gameId=null);

		long GetScalingFactorForBet(long betPerLine=Int64.MaxValue, int? gameId=null);

		long GetTotalCurrentValueForBet(long betPerLine=Int64.MaxValue, int? gameId=null);

		ICollection<IRequirement> Requirements { get; }

	}
}
