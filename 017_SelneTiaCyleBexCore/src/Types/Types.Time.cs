namespace SelneTia.CyleBex.Core.Types
{
	using System;

	#region enum TimeUnit
	/// <summary>
	/// Standard Time-based units
	/// </summary>
	public enum TimeUnit {
		///<summary>Invalid code</summary>
		Unknown,

		///<summary>Nanoseconds - (s) 1:0.000000001</summary>
		Nanoseconds,

		///<summary>Microseconds - (μs) 1:0.000001</summary>
		Microseconds,

		///<summary>Milliseconds - (ms) 1:0.001</summary>
		Milliseconds,

		///<summary>Centiseconds - (cs) 1:0.01</summary>
		Centiseconds,

		///<summary>Seconds - (s) 1:1</summary>
		Seconds,

		///<summary>Minutes - (min) 1:60</summary>
		Minutes,

		///<summary>Hours - (h) 1:3600</summary>
		Hours,

		///<summary>Days - (d) 1:86400</summary>
		Days,

		///<summary>Weeks - (w) 1:604800</summary>
		Weeks,

		///<summary>Fortnights - (f) 1:1209600</summary>
		Fortnights,

		///<summary>Months - (mo) 1:2592000</summary>
		Months,

		///<summary>Years - (a) 1:31536000</summary>
		Years,

		///<summary>Decades - (dec) 1:315360000</summary>
		Decades,

		///<summary>Centuries - (cent) 1:3153600000</summary>
		Centuries,

		///<summary>Millenniums - (mill) 1:31536000000</summary>
		Milleniums
	}
	#endregion // enum TimeUnit

	/// <summary>
	/// Centralized, synchronised manner of tracking time between multiple clients and servers.
	/// </summary>
	public interface ITime
	{
		/// <summary>
		/// Gets the current time offset by the result of Resync.
		/// </summary>
		DateTime Now { get; }

		/// <summary>
		/// Gets the local time. This can only be used for when the actual time of the system is necessary,
		/// but use Now wherever possible.
		/// </summary>
		DateTime LocalTime { get; }

		/// <summary>
		/// Gets the local date (with hours, minutes, seconds and milliseconds set to 0).
		/// This can only be used for when the actual time of the system is necessary,
		/// but use Now wherever possible.
		/// </summary>
		DateTime LocalToday { get; }

		/// <summary>
		/// Gets the timezone offset for the system, with respect to UTC.
		/// </summary>
		/// <returns>The timezone offset for the system, with respect to UTC.</returns>
		TimeSpan GetUtcOffset();

		/// <summary>
		/// Gets the offset of this instance of Now from the time given as a TimeSpan.
		/// </summary>
		/// <param name="time">The time to check against.</param>
		/// <returns>The time offset in the form of a TimeSpan.</returns>
		TimeSpan GetTimeOffset(DateTime time);

		/// <summary>
		/// Resyncs the time from the time server. Use this function when a resync is happening.
		/// </summary>
		/// <param name="time">The time that should be considered correct right now according to the server or database as a DateTime.</param>
		void Resync(DateTime time);

		/// <summary>
		/// Resyncs the time from the time server. Use this function when a resync is happening.
		/// </summary>
		/// <param name="ticks">The time that should be considered correct right now according to the server or database as a long (ticks).</param>
		void Resync(long ticks);

        /// <summary>
        /// This function syncs elapsed time from device and application start as measured by a stopwatch object.
        /// This helps account for the time clamping in iOS if youre watching a video.
        /// </summary>
        /// <param name="elapsed"></param>
	    void SyncDeviceElapsedTime(TimeSpan elapsed);

		/// <summary>
		/// Triggered when the reference time is updated. Can be used to detect chickanry.
		/// </summary>
		event Action ReferenceTimeUpdated;
	}

	/// <summary>
	/// Implements time-related functions based off a reference time.
	/// This time is updated whenever Resync() is called.
	/// </summary>
	public class Time : ITime
	{
		/// <summary>
		/// Recorded once at construction, as the start point for device elapsed time.
		/// </summary>
		private readonly DateTime _startTime;

		public DateTime LastUpdate { get; private set; }

		public DateTime ReferenceTime { get; private set; }

		public TimeSpan Offset { get; private set; }

		/// <summary>
		/// Generated during the time between pauses. Indicates the accuracy of the timer *between apps*
		/// </summary>
		private TimeSpan DeviceOffset { get; set; } = TimeSpan.Zero;

		/// <summary>
		/// Resync sets Offset, so Now starts equal to the given time.
		/// </summary>
		public Time(DateTime time)
		{
			_startTime = DateTime.UtcNow;
			Resync(time);
		}

		/// <summary>
		/// Ticks are read as a DateTime of unspecified kind, then treated like the UTC system time.
		/// </summary>
		public Time(long ticks) : this(new DateTime(ticks))
		{
		}

		public Time() : this(DateTime.UtcNow)
		{
		}

		public DateTime Now
		{
			// Server time is system time plus the server offset plus the device drift correction.
			// With a server 5 s ahead and the device reporting 2 s more elapsed than the wall
			// clock, Now is UtcNow + 7 s.
			get { return GetSystemTime() + Offset + DeviceOffset; }
		}

		public DateTime LocalTime => DateTime.Now;

		public DateTime LocalToday => DateTime.Today;

		/// <summary>
		/// Retrieves the system time according to the system or .NET.
		/// </summary>
		/// <returns>The system time.</returns>
		protected internal virtual DateTime GetSystemTime()
		{
			return DateTime.UtcNow;
		}

		public TimeSpan GetUtcOffset()
		{
			// Uses the local clock and zone, not the synced Now.
			return TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
		}

		public TimeSpan GetTimeOffset(DateTime time)
		{
			// Positive when the given time is later than the synced Now.
			return time - Now;
		}

		public void Resync(DateTime time)
		{
			ReferenceTime = time;
			LastUpdate = GetSystemTime();
			// The offset is measured against the overridable system time, so a test subclass can
			// fix both values.
			Offset = time - LastUpdate;

		    // The handler is copied first so a concurrent unsubscribe cannot null it between check
		    // and call.
		    var referenceDelegate = ReferenceTimeUpdated;
		    referenceDelegate?.Invoke();
		}

	    public void Resync(long ticks)
		{
			Resync(new DateTime(ticks));
		}

        public void SyncDeviceElapsedTime(TimeSpan elapsed)
	    {
	        // Drift is the externally measured elapsed time minus the wall clock elapsed since
	        // construction. Each call replaces the previous drift rather than adding to it.
	        DeviceOffset = elapsed - GetDeviceTimeElapsed();
	    }

        /// <summary>
        /// Retrieves the elapsed time according to stopwatch
        /// </summary>
        protected internal virtual TimeSpan GetDeviceTimeElapsed()
        {
            return DateTime.UtcNow - this._startTime;
        }

        public event Action ReferenceTimeUpdated;
	}
}
