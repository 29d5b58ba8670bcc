namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Model of a progression meter.
    /// </summary>
    public interface IProgressionMeter
    {
        /// <summary>
        /// The reward type.
        /// </summary>
        RewardType RewardType { get; }

        /// <summary>
        /// The progression meter status.
        /// </summary>
        ProgressionMeterStatus Status { get; }

        /// <summary>
        /// The target trigger.
        /// </summary>
        TargetTrigger TargetTrigger { get; }

        /// <summary>
        /// The filename of the progression meter icon.
        /// </summary>
        string MeterIcon { get; }

        /// <summary>
        /// The target value before the reward triggers.
        /// </summary>
        long TargetValue { get; }

        /// <summary>
        /// The accumulated target value (the actual met target).
        /// </summary>
        long AccumulatedTargetValue { get; }

        /// <summary>
        /// The time remaining until the meter expires.
        /// </summary>
        long TimeRemaining { get; }

        /// <summary>
        /// The amount of the reward to be given.
        /// </summary>
        long Amount { get; }

        /// <summary>
        /// The progression meter id.
        /// </summary>
        int Id { get; }
    }
}
