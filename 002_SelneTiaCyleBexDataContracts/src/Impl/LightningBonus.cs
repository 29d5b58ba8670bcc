/*
 * Extends the scheduled-bonus reader with lightning-bonus counters and an optional nested result.
 * After base.Read handles the shared fields, each key here is copied only when present. The result
 * is parsed by private nested classes: _ResultData holds reel rewards and spin rounds, each round
 * (_ReelSpins) lists the prizes landed on side reels, and each prize (_ReelPrize) is an id at a
 * position. Rewards are built by Reward.Create, and centre-reel entries by LightningReelReward.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class LightningBonus : ScheduledBonus, ILightningBonus
	{
		public const string TypeId = "lightning_bonus";

		private const string TotalSpinsKey = "total_spins";
		private const string ReadyToCollectKey = "ready_to_collect";
		private const string ResultDataKey = "result_data";
		private const string CollectedAmountKey = "collected_amount";
		private const string RecurrenceIntervalKey = "recurrence_interval";
		private const string MaxBonusStackCountKey = "max_bonus_stack_count";
		private const string StackCountKey = "stack_count";

		public int TotalSpins { get; private set; }
		public bool ReadyToCollect { get; private set; }
		public ILightningBonusResultData ResultData { get; private set; }
		/// <summary>
		/// This stays null when "collected_amount" is absent, which differs from a collected amount
		/// of 0.
		/// </summary>
		public long? CollectedAmount { get; private set; }
		public int RecurrenceInterval { get; private set; }
		public int MaxBonusStackCount { get; private set; }
		public int StackCount { get; private set; }

		public override void Read(IJSonObject input)
		{
			// base.Read runs first on the same object, so shared fields are set before the
			// lightning-specific ones.
			base.Read(input);

			if (input.Contains(TotalSpinsKey))
			{
				TotalSpins = input[TotalSpinsKey].Int32Value;
			}

			if (input.Contains(ReadyToCollectKey))
			{
				ReadyToCollect = input[ReadyToCollectKey].BooleanValue;
			}

			if (input.Contains(ResultDataKey))
			{
				// ResultData stays null when "result_data" is missing.
				ResultData = Json.ToObject<_ResultData>(input[ResultDataKey]);
			}

			if (input.Contains(CollectedAmountKey))
			{
				CollectedAmount = input[CollectedAmountKey].Int64Value;
			}

			if (input.Contains(RecurrenceIntervalKey))
			{
				RecurrenceInterval = input[RecurrenceIntervalKey].Int32Value;
			}

			if (input.Contains(MaxBonusStackCountKey))
			{
				MaxBonusStackCount = input[MaxBonusStackCountKey].Int32Value;
			}

			if (input.Contains(StackCountKey))
			{
				StackCount = input[StackCountKey].Int32Value;
			}
		}

		/// <summary>
		/// Each list here is left null, not empty, when its key is missing or does not hold an
		/// array.
		/// </summary>
		private class _ResultData : ILightningBonusResultData, IJSonReadable
		{
			private const string CenterReelRewardsKey = "center_reel_rewards";
			private const string SideReelRewardsKey = "side_reel_rewards";
			private const string SpinsKey = "spins";
			private const string CenterReelPrizeIdKey = "center_reel_prize_id";
			private const string FullReelSetRewardsKey = "full_reel_set_rewards";
			private const string FullReelSetKey = "full_reel_set";

			public int CenterReelPrizeId { get; private set; }
			public ICollection<ILightningReelReward> CenterReelRewards { get; private set; }
			public ICollection<IReward> SideReelRewards { get; private set; }
			public ICollection<IReelSpins> Spins { get; private set; }
			public ICollection<IReward> FullReelSetRewards { get; private set; }
			public bool HasFullReelSet { get; private set; }

			public void Read(IJSonObject input)
			{
				if (input.Contains(CenterReelPrizeIdKey))
				{
					CenterReelPrizeId = input[CenterReelPrizeIdKey].Int32Value;
				}

				// Both the key and IsArray are checked, so a scalar or object under this key is
				// ignored instead of iterated.
				if (input.Contains(CenterReelRewardsKey) && input[CenterReelRewardsKey].IsArray)
				{
					var centerReelRewardList = new List<ILightningReelReward>();
					foreach (var jObject in input[CenterReelRewardsKey].ArrayItems)
					{
						centerReelRewardList.Add(Json.ToObject<LightningReelReward>(jObject));
					}

					CenterReelRewards = centerReelRewardList;
				}

				if (input.Contains(SideReelRewardsKey) && input[SideReelRewardsKey].IsArray)
				{
					var sideReelRewardsList = new List<IReward>();
					foreach (var jObject in input[SideReelRewardsKey].ArrayItems)
					{
						// Each side-reel entry is turned into a reward by Reward.Create, keeping
						// array order.
						sideReelRewardsList.Add(Reward.Create(jObject));
					}

					SideReelRewards = sideReelRewardsList;
				}

				if (input.Contains(SpinsKey) && input[SpinsKey].IsArray)
				{
					var spins = new List<IReelSpins>();
					foreach (var jObject in input[SpinsKey].ArrayItems)
					{
						spins.Add(Json.ToObject<_ReelSpins>(jObject));
					}

					Spins = spins;
				}

				if (input.Contains(FullReelSetRewardsKey) && input[FullReelSetRewardsKey].IsArray)
				{
					var fullReelSetRewards = new List<IReward>();
					foreach (var jObject in input[FullReelSetRewardsKey].ArrayItems)
					{
						fullReelSetRewards.Add(Reward.Create(jObject));
					}

					FullReelSetRewards = fullReelSetRewards;
				}

				// This flag is read independently of "full_reel_set_rewards"; it stays false when
				// absent, even if rewards were listed.
				if (input.Contains(FullReelSetKey))
				{
					HasFullReelSet = input[FullReelSetKey].BooleanValue;
				}
			}

			/// <summary>
			/// Both keys are read without a Contains check, so each round must hold "spins_left"
			/// and a "side_reel_prizes" array. SideReelPrizes is always a list, and is empty for an
			/// empty array.
			/// </summary>
			private class _ReelSpins : IReelSpins, IJSonReadable
			{
				private const string SideReelPrizesKey = "side_reel_prizes";
				private const string SpinsLeftKey = "spins_left";

				public ICollection<IReelPrize> SideReelPrizes { get; private set; }
				public int SpinsLeft { get; private set; }

				public void Read(IJSonObject input)
				{
					SpinsLeft = input[SpinsLeftKey].Int32Value;

					var sideReelPrizes = new List<IReelPrize>();
					foreach (var jObject in input[SideReelPrizesKey].ArrayItems)
					{
						sideReelPrizes.Add(Json.ToObject<_ReelPrize>(jObject));
					}

					SideReelPrizes = sideReelPrizes;
				}

				private class _ReelPrize : IReelPrize, IJSonReadable
				{
					/// <summary>
					/// The id is read from "prize_id", not "id".
					/// </summary>
					private const string IdKey = "prize_id";
					private const string PositionKey = "position";

					public int Id { get; private set; }
					public int Position { get; private set; }

					public void Read(IJSonObject input)
					{
						Id = input[IdKey].Int32Value;
						Position = input[PositionKey].Int32Value;
					}
				}
			}
		}
	}
}
