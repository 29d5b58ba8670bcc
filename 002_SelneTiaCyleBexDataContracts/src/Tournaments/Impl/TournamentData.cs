/*
 * Reads one tournament run. The template fields come from the same flat JSON object, followed by
 * start, end and grace-period times and the group instances. NextStartTime is the only nullable
 * time, and it is null when no next run is given.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Tournaments.Impl
{
    using Impl = SelneTia.CyleBex.DataContracts.Impl;
    internal class TournamentData : ITournamentData, IJSonReadable
    {
        private const string StartTimeKey = "start_time";
        private const string EndTimeKey = "end_time";
        private const string GracePeriodEndKey = "grace_period_end";
        private const string NextStartTimeKey = "next_start_time";
        /// <summary>
        /// The JSON key is "instances", not "groups", and the array is read into Group objects.
        /// </summary>
        private const string GroupsKey = "instances";

        public ITournamentTemplate Template { get; private set; }
        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }
        public DateTime GracePeriodEnd { get; private set; }
        public DateTime? NextStartTime { get; private set; }
        public IEnumerable<IGroup> Groups { get; private set; }

        public void Read(IJSonObject input)
        {
            // The template is read from the same top-level object, not a nested one, so
            // template_id, tournament_name and the other template keys sit beside start_time.
            TournamentTemplate template = new TournamentTemplate();
            template.Read(input);
            Template = template;
            StartTime = Impl.Json.ToDateTimeFromEpoch(input[StartTimeKey]);
            EndTime = Impl.Json.ToDateTimeFromEpoch(input[EndTimeKey]);
            GracePeriodEnd = Impl.Json.ToDateTimeFromEpoch(input[GracePeriodEndKey]);

            // The value is checked through its StringValue, so a missing key, "0" or "" all give
            // null. Any other value is converted from epoch.
            if (input.Contains(NextStartTimeKey) && input[NextStartTimeKey].StringValue != "0" && input[NextStartTimeKey].StringValue != "")
            {
                NextStartTime = Impl.Json.ToDateTimeFromEpoch(input[NextStartTimeKey]);
            }
            else
            {
                NextStartTime = null;
            }

            Groups = Impl.Json.ToArray<IGroup, Group>(GroupsKey, input);
        }
    }
}
