namespace SelneTia.CyleBex.Core.Policies.Reconnect
{
	using System;

	/// <summary>
	///     Estimates the length of retry operations
	/// </summary>
	public interface IEscalationStrategy
	{
		/// <summary>
		///     Estimation of the amount of time to wait for the next retry operation
		/// </summary>
		/// <param name="numRetries">Number of retries performed so far</param>
		/// <returns>Estimated amount of time to wait for next retry operation</returns>
		TimeSpan TimeForRetry(int numRetries);
	}

	/// <summary>
	/// Exponential backoff whose growth stops at the clamped retry count.
	/// </summary>
	public class ExponentialEscalationStrategy : IEscalationStrategy
	{
		private readonly int _clamp;
		private readonly double _baseTimeSec;

		public ExponentialEscalationStrategy(double baseTimeSec, int clamp)
		{
			_baseTimeSec = baseTimeSec;
			_clamp = clamp;
		}

		#region IEscalationStrategy Members

		public TimeSpan TimeForRetry(int numRetries)
		{
			if (numRetries > _clamp)
			{
				numRetries = _clamp;
			}

			// Doubles per retry from the base after the first, capped by the clamp. With base 1.5
			// and clamp 4: retries 1,2,3,4 give 1.5, 3, 6, 12 seconds, and retry 7 still gives 12.
			// Zero or negative retries give no wait.
			return TimeSpan.FromSeconds(numRetries > 0 ? Math.Pow(2, numRetries - 1)*_baseTimeSec : 0);
		}

		#endregion
	}

	/// <summary>
	/// Waits the same period before every retry, whatever the count.
	/// </summary>
	public class UniformEscalationStrategy : IEscalationStrategy
	{
		private TimeSpan _period;

		public UniformEscalationStrategy(TimeSpan period)
		{
			_period = period;
		}

		#region IEscalationStrategy Members

		public TimeSpan TimeForRetry(int numRetries)
		{
			return _period;
		}

		#endregion
	}

	/// <summary>
	///     Determines whether a retry operation should take place
	/// </summary>
	public interface IRetryStrategy
	{
		/// <summary>
		///     Determines whether the next retry operation should take place based on the number of retries already performed
		/// </summary>
		/// <param name="numRetries">Number of retries performed so far</param>
		/// <returns>True if new retry operation should be attempted. False otherwise</returns>
		bool ShouldRetry(int numRetries);
	}

	/// <summary>
	/// Never stops retrying; pair it with an escalation strategy so retries are spaced out.
	/// </summary>
	public class InfiniteRetriesStrategy : IRetryStrategy
	{
		#region IRetryStrategy Members

		public bool ShouldRetry(int numRetries)
		{
			return true;
		}

		#endregion
	}

	public class MaxRetriesStrategy : IRetryStrategy
	{
		private readonly int _maxRetries;

		public MaxRetriesStrategy(int maxRetries)
		{
			_maxRetries = maxRetries;
		}

		#region IRetryStrategy Members

		public bool ShouldRetry(int numRetries)
		{
			// Inclusive bound: with a maximum of 3, counts 0 to 3 retry and count 4 stops.
			return numRetries <= _maxRetries;
		}

		#endregion
	}

	public class NoRetriesStrategy : IRetryStrategy
	{
		#region IRetryStrategy Members

		public bool ShouldRetry(int numRetries)
		{
			return false;
		}

		#endregion
	}
}
