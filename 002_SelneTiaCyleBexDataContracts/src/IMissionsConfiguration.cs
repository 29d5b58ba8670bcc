/*
 * Missions settings: the list endpoint URL and the missions time frame as a TimeSpan.
 */
using System;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IMissionsConfiguration
    {
        string ListUrl { get; }

        TimeSpan MissionsTimeframe { get; }
    }
}
