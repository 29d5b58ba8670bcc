/*
 * A scheduled lightning bonus with spin total, collect state, nullable collected amount, result
 * data and stacking counts; nothing in this contract keeps StackCount at or below
 * MaxBonusStackCount.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ILightningBonus : IScheduledBonus, IBonus
    {
        int TotalSpins { get; }

        bool ReadyToCollect { get; }

        long? CollectedAmount { get; }

        ILightningBonusResultData ResultData { get; }

        int RecurrenceInterval { get; }

        int MaxBonusStackCount { get; }

        int StackCount { get; }
    }
}
