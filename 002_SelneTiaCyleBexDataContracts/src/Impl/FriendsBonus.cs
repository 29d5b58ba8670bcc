/*
 * Same shape as the daily return bonus but counts friends. base.Read runs first, then the required
 * tiers array becomes BonusTier objects in order, and FriendsCount comes from the friends key.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class FriendsBonus : ScheduledBonus, IFriendsBonus
	{
		public new const string TypeId = "friends_bonus";

		private const string TiersKey = "tiers";
		private const string FriendsKey = "friends";

		public IEnumerable<IBonusTier> Tiers { get; private set; }

		public int FriendsCount { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);

			var tiers = new List<IBonusTier>();

			foreach (IJSonObject subnode in input[TiersKey].ArrayItems)
			{
				var tier = new BonusTier();
				tier.Read(subnode);
				tiers.Add(tier);
			}

			Tiers = tiers;

			// Here friends is read as a single integer.
			FriendsCount = input[FriendsKey].Int32Value;
		}
	}
}
