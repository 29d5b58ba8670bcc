/*
 * Mutating side of the jackpot store: Init takes templates and game configurations, and the Update
 * overloads apply game configuration, jackpot status and win data.
 */
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Jackpots.v2 {
	public interface IJackpotsWriter : IJackpotsReader {
		
		void Init(IEnumerable<IJackpotTemplate> templates, IEnumerable<IGameConfiguration> games);

		void Update(IEnumerable<IGameConfiguration> gamesConfig);


		/// <summary>
		/// Optional gameId defaults to null and shouldTryRemove to true, so a call with only
		/// statuses uses both defaults.
		/// </summary>
		void Update(IEnumerable<IJackpotStatus> statuses, int? gameId=null, bool shouldTryRemove=true);

		void Update(IJackpotStatus status);

		void Update(IEnumerable<IJackpotWin> wins);

		void UpdateWinningJackpot(IJackpotStatus status);
	}
}
