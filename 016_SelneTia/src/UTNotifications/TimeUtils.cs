/*
 * Static helpers that convert a date, or counts of minutes, hours, days and weeks, into whole
 * seconds as int.
 */
using System;

namespace UTNotifications
{
    public sealed class TimeUtils
    {
        public TimeUtils ()
        {
        }

        public static int ToSecondsFromNow (DateTime dateTime)
        {
            // The cast drops the fraction, so a time 90.7 seconds ahead gives 90, and a past date
            // gives a negative number.
            return (int)(dateTime - DateTime.Now).TotalSeconds;
        }

        public static int MinutesToSeconds (int minutes)
        {
            return minutes * 60;
        }

        public static int HoursToSeconds (int hours)
        {
            return hours * 3600;
        }

        public static int DaysToSeconds (int days)
        {
            return days * 86400;
        }

        public static int WeeksToSeconds (int weeks)
        {
            // From 3551 weeks upward, the product exceeds int.MaxValue.
            return weeks * 604800;
        }
    }
}
