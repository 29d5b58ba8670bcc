/*
 * Reads one entry of a multi-tier win's possible tier wins: tier position, value, qualification
 * flag and multi-tier type.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class PossibleTierWin : IPossibleTierWin
	{
		private const string TierPositionKey = "tier_position";
		private const string ValueKey = "value";
		private const string IsQualifiedKey = "qualified";
		private const string MultiTieredTypeKey = "multitiered_type";

        public int Position { get; private set; }

		public long Value { get; private set; }

		public bool IsQualified { get; private set; }

		public MultiTierType MultiTierType { get; private set; }

		public void Read(IJSonObject input)
		{
			if (input.Contains(TierPositionKey))
			{
				Position = input[TierPositionKey].Int32Value;
			}

			if (input.Contains(ValueKey))
			{
				Value = input[ValueKey].Int64Value;
			}

			if(input.Contains(IsQualifiedKey))
			{
				IsQualified = input[IsQualifiedKey].BooleanValue;
			}

			// Unlike the other fields, a missing multitiered_type sets MultiTierType to
			// default(MultiTierType) instead of keeping the prior value. A present string is
			// mapped by MultiTierTypeFactory.
			MultiTierType = input.Contains(MultiTieredTypeKey) ? MultiTierTypeFactory.Create(input[MultiTieredTypeKey].StringValue) : default(MultiTierType);
		}
	}
}
