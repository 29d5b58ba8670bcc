/*
 * Reads the loyalty and XP multiplier lists. Each is built in array order and exposed through a
 * read-only wrapper. Both properties are always set, and become empty when their key is missing.
 * The two lists are read independently and share no state.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	public class RewardMultiplierSettings : IRewardMultiplierSettings, IJSonReadable
	{
		public IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers { get; private set; }
		public IEnumerable<IXpMultiplier> XpMultipliers { get; private set; }

		public void Read(IJSonObject input)
		{
            var loyaltyMultipliers = new List<ILoyaltyMultiplier>();
		    if (input.Contains("loyalty_multipliers"))
		    {
		        foreach (var item in input["loyalty_multipliers"].ArrayItems)
		        {
		            loyaltyMultipliers.Add(Json.ToObject<LoyaltyMultiplier>(item));
		        }
		    }

			// The read-only wrapper blocks changes even if a caller casts the sequence to IList.
			LoyaltyMultipliers = loyaltyMultipliers.AsReadOnly ();

            var xpMultipliers = new List<IXpMultiplier>();
            if (input.Contains("xp_multipliers"))
            {
                foreach (var item in input["xp_multipliers"].ArrayItems)
                {
                    xpMultipliers.Add(Json.ToObject<XpMultiplier>(item));
                }
            }

            XpMultipliers = xpMultipliers.AsReadOnly();
        }
	}
}
