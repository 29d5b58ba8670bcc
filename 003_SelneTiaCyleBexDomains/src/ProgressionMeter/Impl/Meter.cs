/*
 * Tracks one progression meter on the client: the latest server snapshot, progress added locally,
 * and an expiry countdown. Update replaces the snapshot for the same Id and restarts the
 * countdown, while Increment adds progress between snapshots. Callbacks are fixed at construction.
 */
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using System;

namespace SelneTia.CyleBex.Domains.ProgressionMeter.Impl {
	internal class Meter {
		/// <summary>
		/// All times utc
		/// </summary>
		private DateTime _lastUpdate;
		private DateTime _expirationDate;

		private IDeferredCall _expirationTimer;

		private readonly Action OnComplete;
		private readonly Action OnExpired;
		private readonly Action OnFull;

		public long AccumulatedValue { get; private set; }

		public double Progress {
			get {
				return (double)AccumulatedValue / Inner.TargetValue;
			}
		}

		public IProgressionMeter Inner { get; private set; }
		public TimeSpan TimeRemaining {
			get {
				DateTime now = DateTime.UtcNow;
				if (now < _expirationDate) {
					return _expirationDate - now;
				}
				else {
					return TimeSpan.Zero;
				}
			}
		}
		public IExpirationTimerFactory TimerFactory { get; private set; }

		public Meter(IProgressionMeter meter, Action onComplete, Action onFull, Action onExpired, IExpirationTimerFactory timerFactory = null){
			OnComplete = onComplete;
			OnFull = onFull;
			OnExpired = onExpired;

			TimerFactory = timerFactory;
			// Inner is still null here, so the Id check is skipped and a meter that starts out
			// Completed fires no OnComplete.
			Update(meter);
		}

		public void Update(IProgressionMeter update) {
			if (Inner != null && update.Id != Inner.Id) {
				Log.Warn(this, "Unable to update current meter as Id has changed");
				throw new ArgumentException(string.Format("Expected meter id {0}, but meter id update is {1}", Inner.Id, update.Id));
			}

			// Stops the old countdown so it cannot fire OnExpired for a snapshot that has been
			// replaced.
			if (_expirationTimer != null) { _expirationTimer.Abort(); }

			_lastUpdate = DateTime.UtcNow;
			// TimeRemaining counts seconds from now, e.g. 90 gives an expiry 90 seconds after this
			// call.
			_expirationDate = _lastUpdate.AddSeconds(update.TimeRemaining);
			AccumulatedValue = update.AccumulatedTargetValue;

			var oldStatus = Inner == null ? ProgressionMeterStatus.Empty : Inner.Status;

			Inner = update;
			if (Inner.Status == ProgressionMeterStatus.Completed) {
				// Fires only on a change from Active to Completed.
				if (OnComplete != null && oldStatus == ProgressionMeterStatus.Active) {
					OnComplete();
				}
			} else if (TimerFactory != null && update.TimeRemaining > 0) {
				_expirationTimer = TimerFactory.Create(TimeSpan.FromSeconds(update.TimeRemaining), OnExpired);
			}
		}

		/// <summary>
		/// Stops the expiry countdown of a meter that is being replaced or removed.
		/// </summary>
		public void Abort() {
			if (_expirationTimer != null) { _expirationTimer.Abort(); }
		}

		public void Increment(TargetTrigger trigger, long value) {
			if(trigger == Inner.TargetTrigger) {
				// Only the meter's own trigger counts, and the sum is capped at the target, e.g.
				// 95 plus 10 against 100 gives 100.
				AccumulatedValue = Math.Min(AccumulatedValue + value, Inner.TargetValue);

				// Fires on every matching increment that leaves the value at the target, even when
				// the meter was already full.
				if(AccumulatedValue == Inner.TargetValue && OnFull != null) {
					OnFull();
				}
			}
		}
	}
}
