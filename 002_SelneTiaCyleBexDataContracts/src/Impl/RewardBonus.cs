/*
 * Abstract base for reward bonuses. After the scheduled fields, it reads a required recurrence
 * interval, a required prizes array and an optional collected prizes array, which stays null when
 * absent.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal abstract class RewardBonus : ScheduledBonus, IRewardBonus
	{
		public IEnumerable<ICoinRewardPrizeValue> Prizes { get; private set; }
		public IEnumerable<ICoinRewardPrizeValue> CollectedPrizes { get; private set; }

		public int RecurrenceInterval { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);

			RecurrenceInterval = input["recurrence_interval"].Int32Value;
			Prizes = ParsePrizes(input["prizes"].ArrayItems);

			if (input.Contains("collected_prizes"))
			{
				CollectedPrizes = ParsePrizes(input["collected_prizes"].ArrayItems);
			}
		}

		/// <summary>
		/// Each element goes through CoinRewardPrizeValue.Create, which returns null for an unknown
		/// type, and those nulls are dropped. An array of three with one unknown type yields two
		/// prizes.
		/// </summary>
		private static IEnumerable<ICoinRewardPrizeValue> ParsePrizes(IEnumerable<IJSonObject> input)
		{
			var prizes = new List<ICoinRewardPrizeValue>();

			foreach (var prizeObj in input)
			{
				var prize = CoinRewardPrizeValue.Create(prizeObj);
				if (prize != null)
				{
					prizes.Add(prize);
				}
			}

			return prizes;
		}
	}
}
