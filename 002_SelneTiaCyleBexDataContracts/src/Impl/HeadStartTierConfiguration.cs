/*
 * Reads one head-start tier from JSON: its id, name and lightning amount. Each keeps its default
 * (0, null, 0) when its key is absent.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class HeadStartTierConfiguration : IHeadStartTierConfiguration, IJSonReadable
    {
        private const string TierIdKey = "tier_id";
        private const string TierNameKey = "tier_name";
        private const string LightningAmountKey = "lightning_amount";

        public int TierId { get; private set; }
        public string TierName { get; private set; }
        public long LightningAmount { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(TierIdKey))
            {
                TierId = input[TierIdKey].Int32Value;
            }
            if (input.Contains(TierNameKey))
            {
                TierName = input[TierNameKey].StringValue;
            }
            if (input.Contains(LightningAmountKey))
            {
                // lightning_amount is read as a 64-bit value, while tier_id is 32-bit.
                LightningAmount = input[LightningAmountKey].Int64Value;
            }
        }
    }
}
