/*
 * Read-only capped counter for an objective: Value against LimitValue, plus Reached flag.
 */
namespace SelneTia.CyleBex.DataContracts.Missions
{
    public interface IMissionObjectiveLimit
    {
        MissionObjectiveLimitType Type { get; }

        long Value { get; }

        long LimitValue { get; }

        bool Reached { get; }
    }

}
