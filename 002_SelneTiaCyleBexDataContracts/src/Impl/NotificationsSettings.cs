/*
 * Reads the notification blackout window as two times of day, each parsed from a four-digit HHmm
 * string; either bound left absent stays TimeSpan.Zero.
 */
using System;
using System.Globalization;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class NotificationsSettings : INotificationsSettings, IJSonReadable
    {
        private const string BlackoutStartTimeKey = "blackout_start_time";
        private const string BlackoutEndTimeKey = "blackout_end_time";

        public TimeSpan BlackoutStartTime { get; private set; }

        public TimeSpan BlackoutEndTime { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(BlackoutStartTimeKey))
            {
                BlackoutStartTime = TimeOfDay(input[BlackoutStartTimeKey].StringValue);
            }

            if (input.Contains(BlackoutEndTimeKey))
            {
                BlackoutEndTime = TimeOfDay(input[BlackoutEndTimeKey].StringValue);
            }
        }

        private TimeSpan TimeOfDay(string time)
        {
            // Parsing is exact and culture-invariant on a 24-hour clock, so "2230" gives 22:30:00
            // and a string in another form throws FormatException. The date part is dropped.
            return DateTime.ParseExact(time, "HHmm", CultureInfo.InvariantCulture).TimeOfDay;
        }
    }
}
