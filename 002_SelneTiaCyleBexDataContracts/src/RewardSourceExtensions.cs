/*
 * Maps RewardSourceType values to lowercase, underscore-separated strings through a single switch
 * in an extension method, so callers can write type.AsString().
 */
namespace SelneTia.CyleBex.DataContracts
{
    public static class RewardSourceExtensions
    {
        /// <summary>
        /// Each listed enum member returns a fixed literal, for example CollectableSet gives
        /// "collectable_set". The text does not always match the member name:
        /// IntraGroupTournamentReward gives "intra_group_tournament", without the "_reward" suffix.
        /// </summary>
        public static string AsString(this RewardSourceType type)
        {
            switch (type)
            {
                case RewardSourceType.Mission:
                    return "mission";
                    
                case RewardSourceType.Objective:
                    return "objective";
                    
                case RewardSourceType.ObjectiveCount:
                    return "objective_count";
                    
                case RewardSourceType.Quest:
                    return "quest";
                    
                case RewardSourceType.QuestMission:
                    return "quest_mission";
                    
                case RewardSourceType.Subscription:
                    return "subscription";
                    
                case RewardSourceType.LightningMilestone:
                    return "lightning_milestone";
                    
                case RewardSourceType.DripPackage:
                    return "drip_package";
                     
                case RewardSourceType.LeaguesRoundReward:
                    return "leagues_round_reward";
                     
                case RewardSourceType.CollectableSet:
                    return "collectable_set";
                
                case RewardSourceType.CollectableAlbum:
                    return "collectable_album";
                
                case RewardSourceType.IntraGroupTournamentReward:
                    return "intra_group_tournament";
                
                case RewardSourceType.CollectableTrade:
                    return "collectable_trade";

                case RewardSourceType.Album:
                    return "album";

                case RewardSourceType.Set:
                    return "set";

                case RewardSourceType.AlbumCompleted:
                    return "album_completed";

                case RewardSourceType.SetCompleted:
                    return "set_completed";

                // These members are named in lower camel case but are still converted to snake
                // case, so albumCompletion gives "album_completion". They are separate members
                // from AlbumCompleted and Album, and each maps to its own string.
                case RewardSourceType.albumCompletion:
                    return "album_completion";

                case RewardSourceType.setCompletion:
                    return "set_completion";

                case RewardSourceType.activeAlbumCompletion:
                    return "active_album_completion";

                case RewardSourceType.activeSetCompletion:
                    return "active_set_completion";

                case RewardSourceType.activeArtistAlbumCompletion:
                    return "active_artist_album_completion";

                // Any value not matched above returns null rather than throwing, so callers that
                // build keys or messages from the result must handle null.
                default:
                    return null;
            }
        }
    }
}
