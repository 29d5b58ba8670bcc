/*
 * Extension helpers that turn bonus data into display values: seconds until a scheduled bonus can
 * be collected, vault coin values that grow per minute since receipt up to a cap, totals over
 * collected prizes, and daily wheel prize lists padded to 18 slots. Every public helper gives a
 * neutral result for a null bonus.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Bonuses.v2;
using System;
using System.Collections.Generic;

namespace SelneTia.JalraTo.Mvp.Models.Rewards
{
	public static class BonusExtensions
	{
		public static bool IsReadyToCollect(this IScheduledBonus bonus)
		{
			if (bonus == null)
				return false;

			return bonus.SecondsToCollect() == 0;
		}

		public static int SecondsToCollect(this IScheduledBonus bonus)
		{
			// Returning int.MaxValue for a null bonus keeps IsReadyToCollect false.
			if (bonus == null)
				return int.MaxValue;

			DateTime now = DateTime.UtcNow;
			DateTime expirationDate = bonus.ExpirationDate.ToUniversalTime();

			if (now >= expirationDate)
				return 0;

			var seconds = Math.Max(0, (expirationDate - now).TotalSeconds);
			// Convert.ToInt32 rounds to nearest, ties to even, so less than half a second left
			// already reads 0 and counts as ready; e.g. 0.4 s gives 0 and 1.6 s gives 2.
			return Convert.ToInt32(seconds);
		}

		/// <summary>
		/// Largest vault prize with its multiplier applied; a bonus without vault prizes gives 0.
		/// </summary>
		public static long MaxMultipliedVaultCoinValue(this IRewardBonus bonus)
		{
			if (bonus == null)
			{
				return 0L;
			}

			long maxVaultValue = 0;

			foreach (ICoinRewardPrizeValue prize in bonus.Prizes)
			{
				if (prize.Type == RewardPrizeType.Vault)
				{
					// Vault-type prizes must implement IVaultRewardPrizeValue, since a failed cast
					// passes null on.
					long currentPrizeValue = GetCurrentMultipliedPrize(prize as IVaultRewardPrizeValue);
					if (currentPrizeValue > maxVaultValue)
					{
						maxVaultValue = currentPrizeValue;
					}
				}
			}

			return maxVaultValue;
		}

		static long GetCurrentMultipliedPrize(IVaultRewardPrizeValue vaultPrize)
		{
			var currentPrizeValue = GetCurrentPrize(vaultPrize) as long? ?? 0L;
			// Grows from MultipliedValue by elapsed minutes times increment times multiplier, with
			// no cap; once the unmultiplied value reaches MaxBalance, the scaled cap replaces it.
			long calculatedPrize = Convert.ToInt64((DateTime.UtcNow - vaultPrize.ReceivedAt).TotalMinutes *
													Convert.ToDouble(vaultPrize.IncrementPerMinuteMin) *
													vaultPrize.GetMultiplier()) + vaultPrize.MultipliedValue;
			if (currentPrizeValue == vaultPrize.MaxBalance)
			{
				calculatedPrize = GetCappedMultipliedPrizeValue(vaultPrize);
			}

			return calculatedPrize;
		}

		static long GetCappedMultipliedPrizeValue(IVaultRewardPrizeValue vaultPrize)
		{
			// Scales the cap by the multiplied-to-base ratio, e.g. MaxBalance 150, MultipliedValue
			// 200, Value 100 gives 300. Value must be nonzero, because a zero divisor yields
			// infinity or NaN, which Convert.ToInt64 rejects with OverflowException.
			return Convert.ToInt64(Convert.ToDouble(vaultPrize.MaxBalance) *
				Convert.ToDouble(vaultPrize.MultipliedValue) /
				Convert.ToDouble(vaultPrize.Value));
		}

		public static long MaxVaultCoinValue(this IRewardBonus bonus)
		{
			if (bonus == null)
			{
				return 0L;
			}

			long maxVaultValue = 0;

			foreach (ICoinRewardPrizeValue prize in bonus.Prizes)
			{
				if (prize.Type == RewardPrizeType.Vault)
				{
					long currentPrizeValue = GetCurrentPrize(prize as IVaultRewardPrizeValue) as long? ?? 0L;
					if (currentPrizeValue > maxVaultValue)
					{
						maxVaultValue = currentPrizeValue;
					}
				}
			}

			return maxVaultValue;
		}

		static long GetCurrentPrize(IVaultRewardPrizeValue prize)
		{
			IVaultRewardPrizeValue myPrize = prize;
			DateTime now = DateTime.UtcNow;
			DateTime awarded = prize.ReceivedAt;

			double accumulatedPrize = (now - awarded).TotalMinutes *
				Convert.ToDouble(myPrize.IncrementPerMinuteMin);

			// Example: Value 100, increment 2 per minute and 30 minutes elapsed give 160, cut to
			// MaxBalance 150 when that is lower.
			long valueSoFar = Convert.ToInt64(accumulatedPrize) + myPrize.Value;

			if (valueSoFar > myPrize.MaxBalance)
				valueSoFar = myPrize.MaxBalance;

			return valueSoFar;
		}

		public static long AccumulatedCoinPrize(this IRewardBonus bonus)
		{
			if (bonus == null)
			{
				return 0L;
			}

			long total = 0;

			// A null CollectedPrizes list counts as no prizes and gives 0.
			if (bonus != null && bonus.CollectedPrizes != null)
			{
				foreach (ICoinRewardPrizeValue value in bonus.CollectedPrizes)
				{
					total += value.MultipliedValue;
				}
			}

			return total;
		}

		public static bool LastWinWasVault(this IRewardBonus bonus)
		{
			if (bonus != null && bonus.CollectedPrizes != null)
			{
				// True if any collected prize is a vault, whatever its position in the list.
				foreach (ICoinRewardPrizeValue value in bonus.CollectedPrizes)
				{
					if (value.Type == RewardPrizeType.Vault)
					{
						return true;
					}
				}
			}

			return false;
		}

		public static List<long> GetAllDailyWheelPrizes(this IRewardBonus bonus)
		{
			List<long> allDailyWheelPrizes = new List<long>();
			if (bonus != null)
			{
				// make sure list is 18 prizes max and include zeroes for any we don't have
				int index = 0;
				const int max = 18;
				// Example: 5 prizes give their 5 values plus 13 zeros, and 20 give only the first
				// 18. A null bonus gives an empty list.
				foreach (ICoinRewardPrizeValue value in bonus.Prizes)
				{
					allDailyWheelPrizes.Add(value.Value);

					index++;
					if (index == max)
					{
						break;
					}
				}
				for (; index < max; index++)
				{
					allDailyWheelPrizes.Add(0);
				}
			}

			return allDailyWheelPrizes;
		}

		public static List<long> GetAllDailyWheelPrizesMultiplied(this IRewardBonus bonus)
		{
			List<long> allDailyWheelPrizes = new List<long>();
			if (bonus != null)
			{
				// make sure list is 18 prizes max and include zeroes for any we don't have
				int index = 0;
				const int max = 18;
				// Same padding as GetAllDailyWheelPrizes, but with each prize's MultipliedValue.
				foreach (ICoinRewardPrizeValue value in bonus.Prizes)
				{
					allDailyWheelPrizes.Add(value.MultipliedValue);

					index++;
					if (index == max)
					{
						break;
					}
				}
				for (; index < max; index++)
				{
					allDailyWheelPrizes.Add(0);
				}
			}

			return allDailyWheelPrizes;
		}
	}
}
