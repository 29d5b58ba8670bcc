/*
 * Exposes a progression meter and its rewards. Collect claims a reward asynchronously, while
 * Increment takes a trigger and value and returns a double at once.
 */
namespace SelneTia.CyleBex.Integration.ProgressionMeter
{
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Domains.ProgressionMeter;

    public interface IProgressionMeterService
    {
        IMeterReader Meter { get; }
        IRewardsProvider Rewards { get; }

        IPromise Collect(IProgressionMeterReward reward);
        double Increment(TargetTrigger trigger, long value);
    }
}
