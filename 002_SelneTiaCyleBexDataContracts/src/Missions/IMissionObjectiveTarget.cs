/*
 * Read-only objective target: typed current Value and an optional, nullable TargetValue.
 */
using System;

namespace SelneTia.CyleBex.DataContracts.Missions
{
    public interface IMissionObjectiveTarget
    {
        MissionObjectiveTargetType Type { get; }

        long Value { get; }

        Nullable<long> TargetValue { get; }
    }

}
