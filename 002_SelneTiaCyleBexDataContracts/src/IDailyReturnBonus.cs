/*
 * A scheduled, tiered bonus that also reports a visit count.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IDailyReturnBonus : IScheduledBonus, IBonus, ITieredBonus
    {
        int VisitCount { get; }
    }
}
