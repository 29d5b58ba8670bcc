/*
 * Describes one game's view of its jackpots. Tier queries return tiers by kind for a total bet,
 * and flags report whether the game has in-game, bolt-on or linked jackpots. JackpotRemoved
 * announces when a jackpot is removed.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Jackpots.v2 {
	public interface IJackpotGame {
		event Action<IJackpot> JackpotRemoved;

		/// <summary>
		/// When totalBet is omitted it defaults to Int64.MaxValue, the largest long; the two tier
		/// queries below use the same default.
		/// </summary>
		ICollection<ITier> GetInGameProgressiveTiers(long totalBet=Int64.MaxValue);

		ITier GetSingleTierJackpot(long totalBet=Int64.MaxValue);

		ICollection<ITier> GetMultiLevelProgressiveTiers(long totalBet=Int64.MaxValue);

		bool HasInGameProgressives { get; }

		bool HasBoltOnJackpots { get; }

		/// <summary>
		/// Marked obsolete, so callers get a compiler warning pointing them to HasLink, which takes
		/// the LinkType to test.
		/// </summary>
		[Obsolete("Use HasLink")]
		bool IsLightningLinkGame { get; }

		bool HasLink(LinkType linkType);

		bool IsLinked { get; }

		int GameId { get; }

		bool HasQualifyingJackpots(long betLevel);

		bool HasJackpotsOfType(JackpotTemplateType type);

		bool HasTemplate(int templateId);

		ICollection<ITier> GetAllTiers();
		bool IsSinglePlayerGame { get; }
	}
}
