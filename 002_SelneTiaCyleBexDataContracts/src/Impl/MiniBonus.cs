/*
 * Extends the scheduled bonus with a ready flag, a recurrence interval and optional result data.
 * base.Read runs before the mini bonus keys are read. A private nested class parses the result
 * data from three optional arrays: reel rewards and full reel set rewards go through
 * Reward.Create, and reel prizes are kept as nullable integers.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class MiniBonus : ScheduledBonus, IMiniBonus
	{
		public new const string TypeId = "mini_bonus";

		private const string ReadyToCollectKey = "ready_to_collect";
		private const string ResultDataKey = "result_data";
		private const string RecurrenceIntervalKey = "recurrence_interval";
		/// <summary>
		/// Each list stays null unless its key is present and holds an array, so a non-array value
		/// is ignored rather than read.
		/// </summary>
		private class _ResultData : IMiniBonusResultData, IJSonReadable
		{
			private const string ReelRewardsKey = "reel_rewards";
			private const string ReelPrizesKey = "reel_prizes";
			private const string FullReelSetRewardsKey = "full_reel_set_rewards";

			public ICollection<IReward> ReelRewards { get; private set; }
			public ICollection<int?> ReelPrizes { get; private set; }
			public ICollection<IReward> FullReelSetRewards { get; private set; }

			public void Read(IJSonObject input)
			{
				if (input.Contains(ReelRewardsKey) && input[ReelRewardsKey].IsArray)
				{
					var rewards = new List<IReward>();

					foreach (var rewardEntry in input[ReelRewardsKey].ArrayItems)
					{
						// Each result of Reward.Create is added as returned, in JSON order.
						rewards.Add(Reward.Create(rewardEntry));
					}

					ReelRewards = rewards;
				}

				if (input.Contains(ReelPrizesKey) && input[ReelPrizesKey].IsArray)
				{
					var prizes = new List<int?>();

					foreach (var prizeEntry in input[ReelPrizesKey].ArrayItems)
					{
						// JSON null entries stay null so positions match the array: [5, null, 10]
						// becomes 5, null, 10.
						int? prizeValue = null;
						if (!prizeEntry.IsNull)
						{
							prizeValue = prizeEntry.Int32Value;
						}
						prizes.Add(prizeValue);
					}

					ReelPrizes = prizes;
				}

				if (input.Contains(FullReelSetRewardsKey) && input[FullReelSetRewardsKey].IsArray)
				{
					var rewards = new List<IReward>();

					foreach (var rewardEntry in input[FullReelSetRewardsKey].ArrayItems)
					{
						rewards.Add(Reward.Create(rewardEntry));
					}

					FullReelSetRewards = rewards;
				}
			}
		}

		public bool ReadyToCollect { get; private set; }
		public IMiniBonusResultData ResultData { get; private set; }
		public int RecurrenceInterval { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);

			ReadyToCollect = input[ReadyToCollectKey].BooleanValue;

			// ResultData stays null when the key is absent.
			if (input.Contains(ResultDataKey))
			{
				ResultData = Json.ToObject<_ResultData>(input[ResultDataKey]);
			}

			if (input.Contains(RecurrenceIntervalKey))
			{
				// Without the key, the interval keeps its default of 0.
				RecurrenceInterval = input[RecurrenceIntervalKey].Int32Value;
			}
		}
	}
}
