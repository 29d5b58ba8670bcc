/*
 * Reward contract: it collects a bonus or refreshes bonus status for a filter of bonus types, each
 * through a promise. It also exposes the last collected prize, the last coin reward and whether
 * the last win was a vault win.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using System.Collections.Generic;

namespace SelneTia.JalraTo.Mvp.Models.Rewards
{
    public interface ICashmanReward
    {
        IRewardBonus RewardBonus { get; }
        ICoinRewardPrizeValue LastCollectedPrize { get; }
        bool LastWinWasVault { get; }
        long LastCoinReward { get; }

        IPromise<IBonusesCollectedData> CollectBonus();
        IPromise<IBonusesStatus> RefreshBonusStatus(IEnumerable<BonusType> filter);
    }
}
