/*
 * Timing and state contract for a running item: start and end times, spans until start and end,
 * and elapsed and total running time. A State value is taken from the enum below, with
 * StateChanged and Completed events.
 */
using System;

namespace SelneTia.CyleBex.Domains.Missions {
	/// <summary>
	/// Unknown is the first member, so it is the default value of an uninitialised State.
	/// </summary>
	public enum State {
		Unknown,
		Pending,
		Running,
		Completed,
		Ended
	}

	public interface ILifecycle : IDisposable {

		TimeSpan CurrentRunningTime { get; }


		DateTime StartTime { get; }

		DateTime EndTime { get; }

		TimeSpan UntilStart { get; }

		TimeSpan UntilEnd { get; }

		float PercentRunningTime { get; }

		TimeSpan TotalRunningTime { get; }


		State State { get; }
		event Action<State> StateChanged;

		event Action Completed;

		bool IsCompleted { get; }
	}
}
