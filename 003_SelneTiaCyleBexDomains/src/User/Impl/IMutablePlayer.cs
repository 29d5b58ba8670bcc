/*
 * Internal writable IPlayer with a bool-returning TryUpdate from another IPlayer and a Reset.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.User.Impl {
	internal interface IMutablePlayer : IPlayer {

		bool TryUpdate(IPlayer player);

		void Reset();
	}
}
