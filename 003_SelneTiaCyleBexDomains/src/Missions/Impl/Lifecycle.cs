/*
 * Tracks whether something is pending, running, ended or completed by comparing the current time
 * from ITime with start and end times that are read through callbacks on every access, so it
 * follows whatever those callbacks currently return. RefreshState derives the state from the clock
 * unless an explicit override is given. The State setter raises StateChanged and, for Completed,
 * also Completed. ScheduleStateChangeEvents queues deferred calls that re-run RefreshState at the
 * start and end moments. Only the latest pair of calls is stored, so TeardownStateEvents must run
 * before scheduling again for the earlier calls to be aborted.
 */
using System;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Types;

namespace SelneTia.CyleBex.Domains.Missions.Impl {
    internal class Lifecycle : IMutableLifecycle {
        private readonly ITime _time;
        private readonly IDeferredCallFactory _deferredCallFactory;
        private readonly Func<DateTime> _getStartTime;
        private readonly Func<DateTime> _getEndTime;
        private IDeferredCall _startDeferredCall;
        private IDeferredCall _endDeferredCall;
        private State _state;

        public event Action<State> StateChanged;
        public event Action Completed;

        public bool IsCompleted => State == State.Completed;

        public State State {
            get => _state;
            // Assigning the current state is a no-op and raises no events. On a real change,
            // StateChanged fires first and Completed follows when the new state is Completed.
            private set {
                if (_state == value) return;
                _state = value;
                StateChanged?.Invoke(value);

                if (value == State.Completed) Completed?.Invoke();
            }
        }

        public DateTime StartTime => _getStartTime();
        public DateTime EndTime => _getEndTime();
        public TimeSpan UntilStart => StartTime - _time.Now;
        public TimeSpan UntilEnd => EndTime - _time.Now;
        /// <summary>
        /// Clamped to zero before the start time, so it never goes negative. It is not capped at
        /// TotalRunningTime after the end.
        /// </summary>
        public TimeSpan CurrentRunningTime => _time.Now > StartTime ? _time.Now - StartTime : TimeSpan.Zero;
        public TimeSpan TotalRunningTime => EndTime - StartTime;
        /// <summary>
        /// Ratio of elapsed ticks to total ticks: for example, 2h into a 4h window gives 0.5, and
        /// times past the end give values above 1.
        /// </summary>
        public float PercentRunningTime => (float)CurrentRunningTime.Ticks / TotalRunningTime.Ticks;

        public Lifecycle(ITime time, IDeferredCallFactory deferredCallFactory, Func<DateTime> getStartTime,
            Func<DateTime> getEndTime) {
            if (time == null)
                throw new ArgumentNullException(nameof(time));
            if (deferredCallFactory == null)
                throw new ArgumentNullException(nameof(deferredCallFactory));
            if (getStartTime == null)
                throw new ArgumentNullException(nameof(getStartTime));
            if (getEndTime == null)
                throw new ArgumentNullException(nameof(getEndTime));

            _time = time;
            _deferredCallFactory = deferredCallFactory;
            _getStartTime = getStartTime;
            _getEndTime = getEndTime;
        }

        /// <summary>
        /// A non-null override other than Unknown is applied as-is. Otherwise the clock decides:
        /// Pending before the start, Running before the end, Ended after that, except that a
        /// Completed state is kept rather than downgraded to Ended.
        /// </summary>
        public void RefreshState(State? overrideState = null) {
            if (overrideState != null && overrideState != State.Unknown) {
                State = overrideState.Value;
                return;
            }

            if (UntilStart > TimeSpan.Zero) {
                State = State.Pending;
            }
            else if (UntilEnd > TimeSpan.Zero) {
                State = State.Running;
            }
            else {
                if (State != State.Completed) State = State.Ended;
            }
        }

        /// <summary>
        /// Only moments still in the future get a call, and each call re-runs RefreshState with no
        /// override when its delay elapses.
        /// </summary>
        public void ScheduleStateChangeEvents() {
            if (UntilStart > TimeSpan.Zero) {
                _startDeferredCall = _deferredCallFactory.Execute(UntilStart, () => RefreshState(), false, true);
            }

            if (UntilEnd > TimeSpan.Zero) {
                _endDeferredCall = _deferredCallFactory.Execute(UntilEnd, () => RefreshState(), false, true);
            }
        }

        public void TeardownStateEvents() {
            _startDeferredCall?.Abort();
            _endDeferredCall?.Abort();
        }

        public void Dispose() {
            TeardownStateEvents();
        }
    }
}
