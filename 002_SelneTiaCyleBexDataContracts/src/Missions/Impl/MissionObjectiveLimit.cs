/*
 * Reads one limit on a mission objective: its kind, the current value, the limit value, and
 * whether the limit has been reached.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Missions.Impl
{
    internal class MissionObjectiveLimit : IJSonReadable, IMissionObjectiveLimit
    {
        private const string TypeKey = "type";
        private const string LimitValueKey = "limit_value";
        private const string ValueKey = "value";
        private const string ReachedKey = "reached";

        public MissionObjectiveLimitType Type { get; private set; }
        public long Value { get; private set; }
        public long LimitValue { get; private set; }
        public bool Reached { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(TypeKey))
            {
                // spin_count is the only recognised type. Any other string leaves Type unchanged,
                // which is the enum default on a new instance.
                string type = input[TypeKey].StringValue;
                if (type == "spin_count")
                    Type = MissionObjectiveLimitType.SpinCount;
            }
            // Both counters are read as 64-bit integers. Each stays 0 on a new instance when its
            // key is missing.
            if (input.Contains(LimitValueKey))
                LimitValue = input[LimitValueKey].Int64Value;
            if (input.Contains(ValueKey))
                Value = input[ValueKey].Int64Value;
            if (input.Contains(ReachedKey))
                Reached = input[ReachedKey].BooleanValue;
        }
    }
}
