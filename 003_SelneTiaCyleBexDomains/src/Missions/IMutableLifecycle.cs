/*
 * Internal lifecycle that can recompute its State, optionally forced to a given value, and
 * schedule or tear down the timed state change events.
 */
using SelneTia.CyleBex.DataContracts.Missions;

namespace SelneTia.CyleBex.Domains.Missions {
	internal interface IMutableLifecycle : ILifecycle {
		void RefreshState(State? overrideState=null);

		void ScheduleStateChangeEvents();

		void TeardownStateEvents();
	}
}
