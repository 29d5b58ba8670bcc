/*
 * Time bonus with scheduling data plus derived progress: elapsed time, percentage done, claim
 * level, time left in the current level, and flags for claiming and holding a reward.
 */
using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses
{
    public interface ITimeBonusExtension : ITimeBonus, IScheduledBonus
    {
        TimeSpan ElapsedTime { get; }

        bool HasReward { get; }

        TimeSpan TimePerClaimLevel { get; }

        float PercentComplete { get; }

        bool CanClaim { get; }

        int CurrentClaimLevel { get; }

        TimeSpan CurrentLevelRemainingTime { get; }
    }
}
