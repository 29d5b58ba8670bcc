/*
 * Spin wheel bonus with scheduling data that can reorder its prizes by an index list.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses
{
    public interface ISpinWheelBonusExtension : ISpinWheelBonus, IScheduledBonus
    {
        IList<long> Sort(IList<int> sortOrder);
    }
}
