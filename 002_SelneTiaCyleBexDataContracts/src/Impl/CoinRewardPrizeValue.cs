/*
 * Parses a reward prize. Through Create, it picks the concrete prize class from the JSON type
 * field: coins and vault each map to a class, and any other type is logged as a warning and yields
 * null.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CoinRewardPrizeValue : ICoinRewardPrizeValue, IJSonReadable
	{
		public long MultipliedValue { get; private set; }
		public long Value { get; set; }

		public virtual RewardPrizeType Type
		{
			get { return RewardPrizeType.Coins; }
		}

		public bool ShowWinPopup { get; private set; }

		public virtual void Read(IJSonObject input)
		{
			// Math.Round defaults to banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4 before
			// the cast to long.
			MultipliedValue = (long) Math.Round(input["multiplied_value"].DoubleValue);
			Value = input["value"].Int64Value;

			if (input.Contains("show_win_popup"))
			{
				ShowWinPopup = input["show_win_popup"].BooleanValue;
			}
		}

		public static CoinRewardPrizeValue Create(IJSonObject input)
		{
			switch (input["type"].StringValue)
			{
				case "coins":
					return Json.ToObject<CoinRewardPrizeValue>(input);

				case "vault":
					return Json.ToObject<VaultRewardPrizeValue>(input);

				default:
					// The delegate is copied to a local and invoked only when it is non-null.
					var warn = Logger.Warn;
					if (warn != null)
					{
						warn("", String.Format("Unexpected reward type {0}", input["type"]));
					}
					break;
			}

			return null;
		}
	}
}
