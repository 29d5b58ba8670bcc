/*
 * Gives read-only access to jackpot state across games: lookups by game id, template id and tier
 * position, and win data through UserWins. Three events announce removed games, removed jackpots
 * and updated tiers. IJackpotsWriter extends this interface with the calls that change the state.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Jackpots.v2 {
	public interface IJackpotsReader {
		event Action<IJackpotGame> JackpotGameRemoved;
		event Action<IJackpot> JackpotRemoved;
		event Action<ICollection<ITier>> JackpotsUpdated;

		AssetsProvider AssetsProvider { get; }

		/// <summary>
		/// Follows the Try pattern: the bool result says whether a game was found for gameId and
		/// returned in jackpotGame.
		/// </summary>
		bool TryGetJackpotGame(int gameId, out IJackpotGame jackpotGame);

		IJackpot GetJackpot(int templateId);

		IJackpotTier GetJackpotTier(int templateId, int position);

		ICollection<ITier> GetAllTiers();

		bool IsJackpotLinked(int templateId);

		bool IsLightningLinkJackpot(int templateId);

		IJackpotWinCollection UserWins { get; }

		IEnumerable<IJackpot> GetCommonJackpots(IEnumerable<IGameConfiguration> games);

		/// <summary>
		/// When tierPosition is omitted it defaults to 0.
		/// </summary>
		IEnumerable<IRequirement> GetRequirements(int templateId, int tierPosition=0);
	}
}
