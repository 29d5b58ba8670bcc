/*
 * Reads one payout tier of a tournament from JSON, taking all five keys without presence checks.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Tournaments.Impl
{
    internal class PayoutTier : IPayoutTier, IJSonReadable
    {
        public int Tier { get; private set; }
        public string TierName { get; private set; }
        public int UsersCount { get; private set; }
        public long FixedPrize { get; private set; }
        public long VariablePrize { get; private set; }

        public void Read(IJSonObject input)
        {
            // The JSON key is tier_number; the property name Tier drops the suffix.
            Tier = input["tier_number"].Int32Value;
            TierName = input["tier_name"].StringValue;
            UsersCount = input["users_count"].Int32Value;
            // Both prizes are read as 64-bit integers, while the tier number and user count are
            // 32-bit.
            FixedPrize = input["fixed_prize"].Int64Value;
            VariablePrize = input["variable_prize"].Int64Value;
        }
    }
}
