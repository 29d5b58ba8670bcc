/*
 * An uncollected reward: nullable id, source, linked id, the reward item and a Collected flag.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IUncollectedReward
    {
        int? UncollectedRewardId { get; }

        RewardSourceType Source { get; }

        string LinkedId { get; }

        IReward Item { get; }

        bool Collected { get; }
    }
}
