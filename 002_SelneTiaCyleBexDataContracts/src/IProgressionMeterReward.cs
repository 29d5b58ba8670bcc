namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Model of a progression meter reward.
    /// </summary>
    public interface IProgressionMeterReward
    {
        /// <summary>
        /// The progression meter id.
        /// </summary>
        int ProgressionMeterId { get; }

        /// <summary>
        /// The uncollected reward id.
        /// </summary>
        int UncollectedRewardId { get; }

        /// <summary>
        /// The amount of the reward to be given.
        /// </summary>
        long Amount { get; }

        /// <summary>
        /// The target trigger.
        /// </summary>
        TargetTrigger Trigger { get; }

        /// <summary>
        /// The filename of the progression meter icon.
        /// </summary>
        string MeterIcon { get; }

        /// <summary>
        /// The reward type.
        /// </summary>
        RewardType RewardType { get; }
    }
}
