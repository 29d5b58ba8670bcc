/*
 * Public entry point for one active progression meter and its rewards. Update with a meter clears
 * it on null, replaces it when the Id changes, or forwards the snapshot to the current Meter;
 * reward snapshots go to the RewardCollection. The Full event sets a private flag so that the next
 * clear or replacement reports Completed.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using System;

namespace SelneTia.CyleBex.Domains.ProgressionMeter {
	public class Manager : IMeterWriter, IMeterReader {
		public IProgressionMeter Metadata { get {
				if(_activeMeter == null) {
					return null;
				}
				return _activeMeter.Inner;
			} }

		public TimeSpan TimeLeft { get {
				if(_activeMeter == null) {
					return TimeSpan.Zero;
				}
				return _activeMeter.TimeRemaining;
			} }

		/// <summary>
		/// Returns Progress as a value between 0-1 (inclusive)
		/// </summary>
		public double Progress { get {
				if(_activeMeter == null) {
					return 0;
				}
				return _activeMeter.Progress;
			} }

		public event Action Completed;

		public event Action Expired;

		public event Action Full;

		public event Action<IProgressionMeter> New;

		public event Action<IProgressionMeter> Disabled;

		private readonly IExpirationTimerFactory TimerFactory;

		private readonly Impl.RewardCollection _rewards = new Impl.RewardCollection();
		public IRewardsProvider Rewards { get { return _rewards; } }

		private bool _meterFull;
		private IProgressionMeter _previousMetadata;
		private Impl.Meter _activeMeter;

		public Manager(IExpirationTimerFactory timerFactory){
			TimerFactory = timerFactory;
			Full += () => _meterFull = true;
		}

		public long CurrentValue {
			get {
				if(_activeMeter == null) {
					return 0;
				}
				return _activeMeter.AccumulatedValue;
			}
		}

		public void Increment(TargetTrigger trigger, long value) {
			if (_activeMeter == null) { Log.Info(this, "Attempting to increment when there is not an active meter."); return; }

			_activeMeter.Increment(trigger, value);
		}

		public void Update(IProgressionMeter meter) {

			// Captured first because both the clear and the replace branches reset the flag.
			bool wasMeterFull = _meterFull;
			_previousMetadata = Metadata;

			if (meter == null) {
				if (_activeMeter != null) { _activeMeter.Abort(); }
				_activeMeter = null;
				_meterFull = false;
				// A cleared meter that had filled reports Completed; otherwise Disabled receives
				// the old metadata.
				if (Completed != null && wasMeterFull) {
					Completed();
				} else if (Disabled != null && _previousMetadata != null) {
					Disabled(_previousMetadata);
				}
				return;
			}
			else if (_activeMeter == null || _activeMeter.Inner.Id != meter.Id) {
				if (_activeMeter != null) { _activeMeter.Abort(); }
				// The event fields are passed as delegate values, so the Meter only calls handlers
				// that were subscribed before it was created.
				_activeMeter = new Impl.Meter(meter, Completed, Full, Expired, TimerFactory);
				_meterFull = false;

				if (Completed != null && wasMeterFull) {
					Completed();
				}
				if (New != null) {
					// New receives the replaced meter's metadata, or null when there was none, not
					// the new meter's.
					New(_previousMetadata);
				}
				// A meter that arrives already Completed fires Completed here, possibly a second
				// time after the call above.
				if (Metadata.Status == ProgressionMeterStatus.Completed) {
					//
					// This means no rewards for the completion of this meter.
					//
					if (Completed != null) { Completed(); }
				}
			} else {
				_activeMeter.Update(meter);
			}
		}

		public void Update(IProgressionMeterReward reward) {
			_rewards.Register(reward);
		}
	}
}
