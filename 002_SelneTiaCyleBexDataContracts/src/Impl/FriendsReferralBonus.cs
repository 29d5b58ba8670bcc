/*
 * Adds a per-friend amount, a friend count and a list of friend strings to the shared bonus
 * fields. All three keys are required.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class FriendsReferralBonus : Bonus, IFriendsReferralBonus
	{
		public new const string TypeId = "friends_referral_bonus";

		private const string PerFriendKey = "per_friend";
		private const string FriendCountKey = "number_of_friends";
		private const string FriendsKey = "friends";

		public int PerFriend { get; private set; }
		public int NumberOfFriends { get; private set; }
		public IEnumerable<string> Friends { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);

			PerFriend = input[PerFriendKey].Int32Value;
			// NumberOfFriends is read from its own key and is not derived from the friends array,
			// so the two can differ.
			NumberOfFriends = input[FriendCountKey].Int32Value;


			var friends = new List<string>();

			foreach (IJSonObject subnode in input[FriendsKey].ArrayItems)
			{
				// Each array element is taken by its string value and kept in JSON order.
				friends.Add(subnode.StringValue);
			}

			Friends = friends;
		}
	}
}
