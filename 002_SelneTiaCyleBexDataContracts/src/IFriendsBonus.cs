/*
 * A scheduled, tiered bonus that also reports a friends count.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IFriendsBonus : IScheduledBonus, IBonus, ITieredBonus
    {
        int FriendsCount { get; }
    }
}
