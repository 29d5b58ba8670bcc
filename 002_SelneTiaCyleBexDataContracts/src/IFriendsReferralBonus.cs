/*
 * A referral bonus with a per-friend amount, a friend count, and a separate list of friend
 * strings.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IFriendsReferralBonus : IBonus
    {
        int PerFriend { get; }

        int NumberOfFriends { get; }

        IEnumerable<string> Friends { get; }
    }
}
