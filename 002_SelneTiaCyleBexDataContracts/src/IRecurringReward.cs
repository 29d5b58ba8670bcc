/*
 * A reward type with flags for whether it recurs and whether it auto-collects.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IRecurringReward
    {
        RewardType Type { get; }

        bool Recurring { get; }

        bool AutoCollect { get; }
    }
}
