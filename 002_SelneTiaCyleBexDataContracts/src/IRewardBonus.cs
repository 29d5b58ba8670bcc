/*
 * A scheduled reward bonus with its recurrence interval, its prizes and the prizes collected.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
#pragma warning disable 618
    /// <summary>
    /// Warning 618, use of an Obsolete member or type, is silenced only around this declaration and
    /// restored after it.
    /// </summary>
    public interface IRewardBonus : IScheduledBonus, IBonus
    {
        int RecurrenceInterval { get; }
        IEnumerable<ICoinRewardPrizeValue> Prizes { get; }
        IEnumerable<ICoinRewardPrizeValue> CollectedPrizes { get; }
    }
#pragma warning restore 618

}
