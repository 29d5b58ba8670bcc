using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Model of a progression meter reward push.
    /// </summary>
    public interface IProgressionMeterRewardPush
    {
        /// <summary>
        /// The progression meter rewards.
        /// </summary>
        IEnumerable<IProgressionMeterReward> Rewards { get; }
    }
}
