/*
 * Wraps a bonus list for IDailyWheelBonuses and keeps the caller's list reference instead of
 * copying it.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Bonus.Impl
{
    public class DailyWheelBonuses : IDailyWheelBonuses
    {
        public DailyWheelBonuses(IList<IBonus> bonuses)
        {
            Bonuses = bonuses;
        }

        public IList<IBonus> Bonuses { get; private set; }
    }
}
