// ReSharper disable CheckNamespace
namespace SelneTia.CyleBex.DataContracts {
    // ReSharper restore CheckNamespace
    static class RewardTypeResolver {
        /// <summary>
        /// Maps a reward wire string to RewardType by exact, case-sensitive match; null or unlisted
        /// strings give Unknown. RecurringReward.Create switches on this result to choose a value
        /// parser.
        /// </summary>
        public static RewardType ToType( string type ) {
            switch ( type ) {
                case "allocated_item" :
                    return RewardType.AllocatedItem;
                case "badge" :
                    return RewardType.Badge;
                case "coins" :
                    return RewardType.Coins;
                case "extra_lightning_bonus" :
                    return RewardType.ExtraLightningBonus;
                case "lightning" :
                    return RewardType.Lightning;
                case "vault" :
                    return RewardType.Vault;
                case "random" :
                    return RewardType.Random;
                // The singular "token" maps to the plural Tokens member, as in AwardTypeResolver.
                case "token" :
                    return RewardType.Tokens;
                // The strings from here down to box_tier_progress have no case in
                // AwardTypeResolver, so there they resolve to AwardType.Unknown.
                case "contribution_coins" :
                    return RewardType.ContributionCoins;
                case "league_points" :
                    return RewardType.LeaguePoints;
                case "energy" :
                    return RewardType.Energy;
                // Only the singular spelling "collectable_box" matches.
                case "collectable_box" :
                    return RewardType.CollectableBox;
                case "box_tier_progress" :
                    return RewardType.BoxTierProgress;
                default :
                    return RewardType.Unknown;
            }
        }
    }
}
