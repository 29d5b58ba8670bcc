namespace SelneTia.CyleBex.DataContracts.Tournaments
{
    /// <summary>
    /// One payout level; tiers start at 1 and each covers UsersCount players.
    /// </summary>
    public interface IPayoutTier
    {
        /// <summary>
        /// Tier of this payout level. Should start from 1.
        /// </summary>
        int Tier { get; }

        /// <summary>
        /// Name of the payout tier. E.g. "Tier 1", "Bronze"
        /// </summary>
        string TierName { get; }

        /// <summary>
        /// How many users obtain this tier.
        /// </summary>
        int UsersCount { get; }

        /// <summary>
        /// Fixed prize in coins. This should correspond exactly to the fixed prize.
        /// </summary>
        long FixedPrize { get; }

        /// <summary>
        /// Variable prize in coins. This is only the maximum amount.
        /// </summary>
        long VariablePrize { get; }
    }
}
