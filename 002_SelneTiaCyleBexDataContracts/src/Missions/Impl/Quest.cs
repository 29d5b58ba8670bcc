/*
 * Reads one quest from JSON: its identity, name, description, status, timing and missions. Times
 * arrive in two forms. time_left is a number of seconds turned into a TimeSpan, while start_time
 * and end_time are epoch values passed through Json.ToDateTimeFromEpoch. Missions are built one
 * per array element with Json.ToObject<Mission>.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Missions.Impl
{
    internal class Quest : IQuest, IJSonReadable
    {
        private const string InstanceIdKey = "instance_id";
        private const string NameKey = "name";
        private const string DescriptionKey = "description";
        private const string TimeLeftKey = "time_left";
        private const string StartTimeKey = "start_time";
        private const string EndTimeKey = "end_time";
        private const string StatusKey = "status";
        private const string MissionsKey = "missions";

        public string InstanceId { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public TimeSpan TimeLeft { get; private set; }
        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }
        public string Status { get; private set; }
        public IEnumerable<IMission> Missions { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(InstanceIdKey))
                InstanceId = input[InstanceIdKey].StringValue;
            if (input.Contains(NameKey))
                Name = input[NameKey].StringValue;
            if (input.Contains(DescriptionKey))
                Description = input[DescriptionKey].StringValue;
            // DoubleValue keeps fractions, so 90.5 becomes a TimeSpan of 1 minute 30.5 seconds.
            if (input.Contains(TimeLeftKey))
                TimeLeft = TimeSpan.FromSeconds(input[TimeLeftKey].DoubleValue);
            // StartTime and EndTime are not nullable, so a missing key leaves DateTime's default
            // value rather than null.
            if (input.Contains(StartTimeKey))
                StartTime = Json.ToDateTimeFromEpoch(input[StartTimeKey]);
            if (input.Contains(EndTimeKey))
                EndTime = Json.ToDateTimeFromEpoch(input[EndTimeKey]);
            if (input.Contains(StatusKey))
                Status = input[StatusKey].StringValue;
            // Missions stays null when the key is missing or not an array. An empty array gives an
            // empty sequence.
            if (input.Contains(MissionsKey) && input[MissionsKey].IsArray)
            {
                List<IMission> missions = new List<IMission>();
                foreach (IJSonObject mission in input[MissionsKey].ArrayItems)
                    missions.Add(Json.ToObject<Mission>(mission));
                Missions = missions;
            }
        }
    }
}
