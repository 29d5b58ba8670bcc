/*
 * A scheduled time bonus with bar count, recurrence interval and collected amount.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ITimeBonus : IScheduledBonus, IBonus
    {
        int BarsCount { get; }
        int RecurrenceInterval { get; }
        long CollectedAmount { get; }
    }
}
