/*
 * A coin prize variant whose fields live in a nested value object rather than at the top level,
 * and which reports the vault prize type.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class VaultRewardPrizeValue : CoinRewardPrizeValue, IVaultRewardPrizeValue
	{
		private const string IncrementPerMinuteMinKey = "increment_per_minute_min";
		private const string MaxBalanceKey = "max_balance";

		public int Id { get; private set; }
		public long IncrementPerMinuteMin { get; private set; }
		public long MaxBalance { get; private set; }

		public DateTime ReceivedAt { get; set; }

		public override void Read(IJSonObject input)
		{
			// The nested object is passed to base.Read, so multiplied_value, value and
			// show_win_popup are looked up inside it. id is required there, while the two limits
			// are optional and default to 0.
			var valueObj = input["value"];

			base.Read(valueObj);

			Id = valueObj["id"].Int32Value;

			if (valueObj.Contains(IncrementPerMinuteMinKey))
			{
				IncrementPerMinuteMin = valueObj[IncrementPerMinuteMinKey].Int64Value;
			}

			if (valueObj.Contains(MaxBalanceKey))
			{
				MaxBalance = valueObj[MaxBalanceKey].Int64Value;
			}

			// Stamped with the current UTC time when the prize is parsed.
			ReceivedAt = DateTime.UtcNow;
		}

		public override RewardPrizeType Type
		{
			get { return RewardPrizeType.Vault; }
		}
	}
}
