namespace SelneTia.CyleBex.DataContracts
{
    public interface IJackpotWinCollectedData : IErrorableData
    {
        /// <summary>
        /// Gets the user player. For convenience, the User object is always updated with the JackpotWinCollectedData object.
        /// </summary>
        IPlayer User { get; }

        /// <summary>
        /// Gets the collected coins amount.
        /// </summary>
        long? CollectedCoins { get; }
    }
}
