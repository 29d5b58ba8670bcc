/*
 * Extension helpers that pick one reward from a collection by RewardType and return its value
 * through an out parameter. The first three methods return false and log a warning, rather than
 * throwing, when the collection is null, when no reward matches, or when a linked id cannot be
 * converted. GetCoinRewardValue routes through the generic GetRewardValue with long.
 * TryGetCoinReward reads the first coin entry of an IRewardable's UnlockedRewards and logs
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Collectables;
using Log = SelneTia.CyleBex.Core.Logging.Log;

namespace SelneTia.JalraTo.Mvp.Models.Rewards
{
    public static class RewardExtensions
    {
        private static readonly string Tag = typeof(RewardExtensions).Name;

        /// <summary>
        /// Gets the coin reward value.
        /// </summary>
        /// <returns>The coin reward value.</returns>
        /// <param name="rewards">Rewards.</param>
        public static bool GetCoinRewardValue(this IEnumerable<IReward> rewards, out long coinRewardValue)
        {
            // The generic argument is inferred as long from the out parameter, so only coin
            // rewards that implement IReward<long> are found.
            return GetRewardValue(rewards, RewardType.Coins, out coinRewardValue);
        }

        public static bool GetRewardLinkedId<TLinkCastType>(this IEnumerable<IUncollectedReward> rewards,
            RewardType type, out TLinkCastType linkedId)
        {
            IUncollectedReward reward = null;
            // The out value is set to default first, so callers get a defined value on every false
            // return.
            linkedId = default(TLinkCastType);

            if (rewards == null)
            {
                const string warning = "Null reward collection";
                Log.Warn(Tag, warning);

                return false;
            }

            // Only the first reward of the requested type is used; any further matches are
            // ignored.
            reward = rewards.FirstOrDefault(r => r.Item.Type == type);

            if (reward == null)
            {
                const string noItemReward = "No {0} reward in rewards collection.";
                Log.Warn(Tag, noItemReward, type);

                return false;
            }

            var castType = typeof(TLinkCastType);
            try
            {
                // Convert.ChangeType does the conversion. For example, a LinkedId of "42" with
                // TLinkCastType int gives 42, while "abc" throws a FormatException that is caught
                // here and ends in false.
                linkedId = (TLinkCastType) Convert.ChangeType(reward.LinkedId, castType);
                return true;
            }
            catch (Exception)
            {
                Log.Warn(Tag, "Cannot convert string value: {0} to type: {1}", reward.LinkedId, castType.Name);
            }

            return false;
        }

        private static bool GetRewardValue<TRewardGenericType>(this IEnumerable<IReward> rewards, RewardType type,
            out TRewardGenericType rewardValue)
        {
            IReward<TRewardGenericType> reward = null;
            rewardValue = default(TRewardGenericType);

            if (rewards == null)
            {
                const string warning = "Null reward collection";
                Log.Warn(Tag, warning);

                return false;
            }

            // OfType filters by value type before the type check. So a Coins reward that
            // implements IReward<int>, for example, is invisible to a long lookup.
            reward = rewards.OfType<IReward<TRewardGenericType>>().FirstOrDefault(r => r.Type == type);

            if (reward == null)
            {
                const string noItemReward = "No {0} reward in rewards collection.";
                Log.Warn(Tag, noItemReward, type);

                return false;
            }

            rewardValue = reward.Value;
            return true;
        }

        public static bool TryGetCoinReward(this IRewardable rewardable, out long value)
        {
            value = 0;

            // Only the first Coins entry is checked. If that entry is not an IReward<long>, the
            // result is false with value 0, even if a later entry would match.
            if (rewardable.UnlockedRewards.FirstOrDefault(r => r.Type == RewardType.Coins) is IReward<long> coinReward)
            {
                value = coinReward.Value;
                return true;
            }

            return false;
        }
    }
}
