using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses
{
    /// <summary>
    /// A friends bonus with its current tier and its tier rewards in tier-number order.
    /// </summary>
    public interface IFriendsBonusExtension : IFriendsBonus, ITieredBonus
    {
    }
}
