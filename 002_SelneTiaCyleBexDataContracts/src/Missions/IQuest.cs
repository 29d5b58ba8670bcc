/*
 * Read-only quest contract: instance identity, display text, a start and end window with remaining
 * time, a free-form string Status rather than an enum, and the missions it contains.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts.Missions
{
    public interface IQuest
    {
        string InstanceId { get; }

        string Name { get; }

        string Description { get; }

        TimeSpan TimeLeft { get; }

        DateTime StartTime { get; }

        DateTime EndTime { get; }

        /// <summary>
        /// The actual running status. Possible states: [ "running", "test" ]
        /// </summary>
        string Status { get; }

        IEnumerable<IMission> Missions { get; }
    }
}
