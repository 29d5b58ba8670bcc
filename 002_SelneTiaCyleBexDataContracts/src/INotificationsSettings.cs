/*
 * Blackout start and end, both given as TimeSpan values.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface INotificationsSettings
    {
        TimeSpan BlackoutStartTime { get; }

        TimeSpan BlackoutEndTime { get; }
    }
}
