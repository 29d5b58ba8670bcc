/*
 * Contracts for a progression meter. A reader exposes metadata, time left, progress and current
 * value with lifecycle events. A writer increments by trigger and updates from meter and reward
 * data. Two further interfaces provide meter rewards and build expiry timers.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.ProgressionMeter {
	public interface IMeterReader {
		event Action<IProgressionMeter> New;

		event Action<IProgressionMeter> Disabled;

		event Action Expired;

		event Action Completed;

		IProgressionMeter Metadata { get; }

		TimeSpan TimeLeft { get; }

		double Progress { get; }

		long CurrentValue { get; }


		IRewardsProvider Rewards { get; }
	}

	/// <summary>
	/// Full is declared on the writer only, so holders of just the reader cannot subscribe to it.
	/// </summary>
	public interface IMeterWriter : IMeterReader {
		event Action Full;

		void Increment(TargetTrigger trigger, long value);
		void Update(IProgressionMeter meter);

		void Update(IProgressionMeterReward reward);
	}

	public interface IRewardsProvider : IEnumerable<IProgressionMeterReward> {
		event Action<IProgressionMeterReward> NewReward;

		bool HasUncollectedRewards { get; }

		/// <summary>
		/// Try pattern: the bool says whether a reward was returned in reward.
		/// </summary>
		bool TryFetchNext(out IProgressionMeterReward reward);

		void Consume(IProgressionMeterReward reward);
	}

	public interface IExpirationTimerFactory {
		/// <summary>
		/// Builds an IDeferredCall from a duration and an onExpired callback.
		/// </summary>
		IDeferredCall Create(TimeSpan time, Action onExpired);
	}
}
