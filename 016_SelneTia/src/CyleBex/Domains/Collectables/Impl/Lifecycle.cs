/*
 * Derives a Pending, Running, Ended or Completed state from start and end times. It reads those
 * times through delegates on every access, so it follows whatever the owner currently reports.
 * Deferred calls rerun RefreshState at the start and end moments, and the schedule must be rebuilt
 * whenever the times change. Completed is reached only through an override. A change raises
 * StateChanged and then, for Completed, Completed.
 */
using System;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Types;

namespace SelneTia.CyleBex.Domains.Collectables.Impl
{
	internal class Lifecycle : IMutableLifecycle
	{
		private readonly ITime _time;
		private readonly IDeferredCallFactory _deferredCallFactory;
		private readonly Func<DateTime> _getStartTime;
		private readonly Func<DateTime> _getEndTime;

		private IDeferredCall _startDeferredCall;
		private IDeferredCall _endDeferredCall;

		public event Action<State> StateChanged;
		public event Action Completed;

		public bool IsCompleted
		{
			get { return State == State.Completed; }
		}

		public State State
		{
			get { return _state; }
			private set
			{
				// Assigning the current state again raises neither event.
				if (_state == value) return;

				_state = value;

				if (StateChanged != null)
					StateChanged(value);

                if (value == State.Completed && Completed != null)
                    Completed();
			}
		}

		public DateTime StartTime
		{
			get { return _getStartTime(); }
		}

		public DateTime EndTime
		{
			get { return _getEndTime(); }
		}

		public TimeSpan UntilStart
		{
			get { return StartTime - _time.Now; }
		}
		public TimeSpan UntilEnd
		{
			get { return EndTime - _time.Now; }
		}

		public TimeSpan CurrentRunningTime
		{
			get { return _time.Now > StartTime ? _time.Now - StartTime : TimeSpan.Zero; }
		}
		public TimeSpan TotalRunningTime
		{
			get { return EndTime - StartTime; }
		}

		public float PercentRunningTime
		{
			get
			{
				TimeSpan current = CurrentRunningTime;
				// Example: start 10:00, end 12:00 and now 11:00 give 1h/2h = 0.5; before the start
				// it is 0, and after the end it exceeds 1 (13:00 gives 1.5) because
				// CurrentRunningTime is not capped at EndTime.
				return (float)current.Ticks / TotalRunningTime.Ticks;
			}
		}
		    
		private State _state;

		public Lifecycle(ITime time, IDeferredCallFactory deferredCallFactory, Func<DateTime> getStartTime, Func<DateTime> getEndTime)
		{
			if (time == null) throw new ArgumentNullException("time");
			if (deferredCallFactory == null) throw new ArgumentNullException("deferredCallFactory");
			if (getStartTime == null) throw new ArgumentNullException("getStartTime");
			if (getEndTime == null) throw new ArgumentNullException("getEndTime");

			_time = time;
			_deferredCallFactory = deferredCallFactory;
			_getStartTime = getStartTime;
			_getEndTime = getEndTime;
		}

		public void Init()
		{
			// Aborting old calls first stops earlier schedules from also firing; the refresh sets
			// the current state at once, since deferred calls act only at future boundaries.
			TeardownStateEvents();
			ScheduleStateChangeEvents();
			RefreshState();
		}

		public void RefreshState(State? overrideState = null)
		{
			// Unknown as an override counts as no override, so the state is recomputed from the
			// times.
			if (overrideState != null && overrideState != State.Unknown)
			{
				State = overrideState.Value;
				return;
			}

			if (UntilStart > TimeSpan.Zero)
			{
				State = State.Pending;
				return;
			}
			if (UntilEnd > TimeSpan.Zero)
			{
				State = State.Running;
				return;
			}
			// Past the end, Completed is kept rather than replaced by Ended; before the end, the
			// branches above replace it like any other state.
			if (State != State.Completed)
			{
				State = State.Ended;
			}
		}

		public void ScheduleStateChangeEvents()
		{
			if (UntilStart > TimeSpan.Zero)
				_startDeferredCall = _deferredCallFactory.Execute(UntilStart, () => RefreshState(), false, true);

			if (UntilEnd > TimeSpan.Zero)
				_endDeferredCall = _deferredCallFactory.Execute(UntilEnd, () => RefreshState(), false, true);
		}

		public void TeardownStateEvents()
		{
			if (_startDeferredCall != null)
				_startDeferredCall.Abort();

			if (_endDeferredCall != null)
				_endDeferredCall.Abort();
		}

		public void Dispose()
		{
			TeardownStateEvents();
		}
	}
}
