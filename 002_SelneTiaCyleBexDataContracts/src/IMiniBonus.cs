/*
 * A scheduled mini bonus with a ready flag, its result data and a recurrence interval.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IMiniBonus : IScheduledBonus, IBonus
    {
        bool ReadyToCollect { get; }

        IMiniBonusResultData ResultData { get; }

        int RecurrenceInterval { get; }
    }
}
