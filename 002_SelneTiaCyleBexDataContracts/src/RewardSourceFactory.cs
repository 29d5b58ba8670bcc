// ReSharper disable CheckNamespace
namespace SelneTia.CyleBex.DataContracts
// ReSharper restore CheckNamespace
{
    public static class RewardSourceFactory
    {
        /// <summary>
        /// Maps a reward-source wire string to RewardSourceType by exact, case-sensitive match.
        /// Null and any unlisted string give Unknown instead of throwing, so callers must treat
        /// Unknown as the failure signal.
        /// </summary>
        public static RewardSourceType CreateFrom( string typeString )
        {
            switch ( typeString )
            {
                case "mission" :
                    return RewardSourceType.Mission;
                case "objective" :
                    return RewardSourceType.Objective;
                case "objective_count" :
                    return RewardSourceType.ObjectiveCount;
                case "quest" :
					return RewardSourceType.Quest;
                case "quest_mission" :
                    return RewardSourceType.QuestMission;
                case "subscription" :
                    return RewardSourceType.Subscription;
                case "lightning_milestone" :
                    return RewardSourceType.LightningMilestone;
                case "drip_package" :
                    return RewardSourceType.DripPackage;
                case "leagues_round_reward" :
                    return RewardSourceType.LeaguesRoundReward;
                case "collectable_set" :
                    return RewardSourceType.CollectableSet;
                case "collectable_album" :
                    return RewardSourceType.CollectableAlbum;
                // The member name adds a Reward suffix that the string lacks:
                // "intra_group_tournament" gives IntraGroupTournamentReward.
                case "intra_group_tournament" :
                    return RewardSourceType.IntraGroupTournamentReward;
                case "collectable_trade" :
                    return RewardSourceType.CollectableTrade;
                // The bare "album" and "set" keys are separate from the collectable_ and
                // completion variants, and each maps to its own member.
                case "album" :
                    return RewardSourceType.Album;
                case "set" :
                    return RewardSourceType.Set;
                // Similar strings are not merged: "album_completed" gives AlbumCompleted, while
                // "album_completion" gives the different member albumCompletion. The same holds
                // for the set pair.
                case "album_completed" :
                    return RewardSourceType.AlbumCompleted;
                case "set_completed" :
                    return RewardSourceType.SetCompleted;
                // These completion members use lower-camel names; refer to them with that exact
                // casing.
                case "album_completion" :
                    return RewardSourceType.albumCompletion;
                case "set_completion" :
                    return RewardSourceType.setCompletion;
                // The active_ prefix selects separate members again; for example,
                // "active_set_completion" gives activeSetCompletion, not setCompletion.
                case "active_album_completion" :
                    return RewardSourceType.activeAlbumCompletion;
                case "active_set_completion" :
                    return RewardSourceType.activeSetCompletion;
                case "active_artist_album_completion" :
                    return RewardSourceType.activeArtistAlbumCompletion;
                default :
                    return RewardSourceType.Unknown;
            }
        }
    }
}
