/*
 * Reads one mission target: its kind, the current value and an optional target value.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Missions.Impl
{
    internal class MissionObjectiveTarget : IMissionObjectiveTarget, IJSonReadable
    {
        private const string TypeKey = "type";
        private const string ValueKey = "value";
        private const string TargetValueKey = "target_value";

        public MissionObjectiveTargetType Type { get; private set; }
        public long Value { get; private set; }
        /// <summary>
        /// TargetValue is nullable, so a missing target_value stays null, while Value stays 0 on a
        /// new instance.
        /// </summary>
        public long? TargetValue { get; private set; }
        
        public void Read(IJSonObject input)
        {
            if (input.Contains(TypeKey))
            {
                string type = input[TypeKey].StringValue;
                // incremental is the only type mapped. Other strings leave Type unchanged.
                if (type == "incremental")
                    Type = MissionObjectiveTargetType.Incremental;
            }
            if (input.Contains(ValueKey))
                Value = input[ValueKey].Int64Value;
            if (input.Contains(TargetValueKey))
                TargetValue = input[TargetValueKey].Int64Value;
        }
    }
}
