/*
 * One season: name and image, start and end times, time left, popup-seen flag, the previous
 * season, lightning and win totals, objectives completed, badges, assets, lock state, spin lock
 * time, autocollected rewards and head-start tiers.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ISeason
    {
        string Name { get; }

        string Image { get; }

        DateTime StartTime { get; }

        DateTime EndTime { get; }

        /// <summary>
        /// TimeLeft is its own TimeSpan value and is not computed here from EndTime.
        /// </summary>
        TimeSpan TimeLeft { get; }

        bool SeasonInfoPopupSeen { get; }

        /// <summary>
        /// Typed as ISeason itself, so an earlier season is read through the same members.
        /// </summary>
        ISeason PreviousSeason { get; }

        int LightningCollected { get; }

        long BiggestWin { get; }

        int LightningRewardsCount { get; }

        int ObjectivesCompleted { get; }

        IEnumerable<IBadge> Badges { get; }

        IEnumerable<string> Assets { get; }

        string AssetName { get; }

        bool Locked { get; }

        TimeSpan SpinLockedTime { get; }

        IEnumerable<IReward> AutocollectedRewards { get; }

        IEnumerable<IHeadStartTierConfiguration> HeadStartConfiguration { get; }
    }
}
