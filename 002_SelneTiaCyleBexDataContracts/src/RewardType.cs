namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Contains all the possible reward types.
    /// </summary>
    public enum RewardType
    {
        /// <summary>
        /// Unknown is the default; it selects how an IReward&lt;T&gt; value is read.
        /// </summary>
        Unknown,
        Coins,
        Lightning,
        AllocatedItem,
        Badge,
        ExtraLightningBonus,
        Vault,
        Tokens,
        Random,
        ContributionCoins,
        LeaguePoints,
        Energy,
        /// <summary>
        /// Append new types at the end to keep the values stable.
        /// </summary>
        CollectableBox,
        // A trade's box tier, whose multiplier its coins follow ("box_tier_progress").
        BoxTierProgress
    }
}
