/*
 * Reads one tier's live state inside a jackpot status: its position, starting fund, current value,
 * qualification flag and name. Every field is optional. A missing key leaves the property at its
 * prior value, which is the type default on a new object, and JackpotStatus creates a new one for
 * each array item.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class JackpotTierStatus : IJackpotTierStatus
	{
        private const string TierPositionKey = "tier_position";
        private const string StartingFundKey = "starting_fund";
        private const string ValueKey = "value";
        private const string IsQualifiedKey = "qualified";
        private const string TierNameKey = "tier_name";

        public int Position { get; private set; }
        public long StartingFund { get; private set; }
        public long Value { get; private set; }
        public bool IsQualified { get; private set; }
        public string TierName { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(TierPositionKey))
            {
                Position = input[TierPositionKey].Int32Value;
            }

            if (input.Contains(StartingFundKey))
            {
                StartingFund = input[StartingFundKey].Int64Value;
            }

            if (input.Contains(ValueKey))
            {
                Value = input[ValueKey].Int64Value;
            }

            // IsQualified stays false when the key is absent.
            if (input.Contains(IsQualifiedKey))
            {
                IsQualified = input[IsQualifiedKey].BooleanValue;
            }

            if (input.Contains(TierNameKey))
            {
                TierName = input[TierNameKey].StringValue;
            }
        }
    }
}
