/*
 * Snapshot of a player's loyalty standing: level position, points, the level object, flags for
 * having levelled up or down, and a float completion percentage.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Loyalty {
	public interface ILoyaltyProgress {
		int LoyaltyLevelPosition { get; }
		long LoyaltyPoints { get; }
		ILoyaltyLevel LoyaltyLevel { get; }
		bool HasLevelledUp { get; }
		bool HasLevelledDown { get; }

		float PercentComplete { get; }
	}
}
