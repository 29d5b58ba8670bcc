/*
 * Converts state and progression strings from server data into enums. Any unrecognised value,
 * including null, maps to Unknown rather than throwing.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Missions
{
    public static class StateFactory
    {
        /// <summary>
        /// The server's "not_started" becomes Pending and "in_progress" becomes Running. Callers
        /// such as CurrentMissions treat only Running and Completed as current.
        /// </summary>
        public static State CreateFrom(string stateString)
        {
            switch(stateString)
            {
                case "not_started":
                    return State.Pending;
                case "in_progress":
                    return State.Running;
                case "completed":
                    return State.Completed;
                default:
                    return State.Unknown;
            }
        }
    }

    public static class ProgressionTypeFactory
    {
        public static ProgressionType CreateFrom(string stateString)
        {
            switch(stateString)
            {
                case "sequential":
                    return ProgressionType.Sequential;
                case "parallel":
                    return ProgressionType.Parallel;
                default:
                    return ProgressionType.Unknown;
            }
        }
    }
}
