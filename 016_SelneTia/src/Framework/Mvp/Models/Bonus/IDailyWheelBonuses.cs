/*
 * Holds the list of bonuses for the daily wheel.
 */
namespace SelneTia.Framework.Mvp.Models.Bonus
{
    using System.Collections.Generic;
    using SelneTia.CyleBex.DataContracts;

    public interface IDailyWheelBonuses
    {
        IList<IBonus> Bonuses { get; }
    }
}
