/*
 * A scheduled wheel bonus with prizes both as plain amounts and as amount-and-segment pairs, plus
 * an integer SelectedPrizeIndex.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ISpinWheelBonus : IScheduledBonus, IBonus
    {
        IEnumerable<long> Prizes { get; }

        IEnumerable<ISpinWheelBonusPrize> PrizesArray { get; }

        int SelectedPrizeIndex { get; }
    }
}
