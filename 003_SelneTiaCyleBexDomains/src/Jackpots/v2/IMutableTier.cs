/*
 * Internal writable tier that adds status updates, per-game assignment by game id, its tier
 * template and its template id to the public ITier.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Jackpots.v2 {
	internal interface IMutableTier : ITier {
		IJackpotTier TierTemplate { get; }
		void Update(IJackpotTierStatus status);

		void AssignGame(int id, IGameJackpotTemplate gameTemplate);

		void UnassignGame(int id);

		bool IsAssignedToGame(int id);

		int TemplateId { get; }
	}
}
