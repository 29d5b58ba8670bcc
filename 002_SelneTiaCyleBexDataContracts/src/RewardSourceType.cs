namespace SelneTia.CyleBex.DataContracts
{
    public enum RewardSourceType
    {
        /// <summary>
        /// Origin of an uncollected reward; Unknown is the default.
        /// </summary>
        Unknown,
        Mission,
        Objective,
        ObjectiveCount,
        Quest,
        QuestMission,
        Subscription,
        DripPackage,
        LightningMilestone,
        LeaguesRoundReward,
        CollectableAlbum,
        CollectableSet,
        IntraGroupTournamentReward,
        /// <summary>
        /// Append new sources at the end to keep the values stable.
        /// </summary>
        CollectableTrade,
        Album,
        Set,
        AlbumCompleted,
        SetCompleted,
        albumCompletion,
        setCompletion,
        activeAlbumCompletion,
        activeSetCompletion,
        activeArtistAlbumCompletion,

        /// <summary>
        /// The names the missions manager gives the mission, objective and quest sources: the
        /// rewards for completing them.
        /// </summary>
        MissionComplete = Mission,
        ObjectiveComplete = Objective,
        QuestComplete = Quest
    }
}
