namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Defines some of the fields that are expected in the server configuration.
    /// </summary>
    public interface IRewardsConfiguration
    {
        /// <summary>
        /// The url endpoint for collecting rewards.
        /// </summary>
        string RewardsCollectCallUrl { get; }

        /// <summary>
        /// The url endpoint for listing rewards.
        /// </summary>
        string RewardsListUrl { get; }
    }
}
