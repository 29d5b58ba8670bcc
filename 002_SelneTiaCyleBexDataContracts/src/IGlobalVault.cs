namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Global vault state shared by players.
    /// </summary>
    public interface IGlobalVault
    {
        /// <summary>
        /// How much is in the global vault.
        /// </summary>
        int Value { get; }

        /// <summary>
        /// When was the last global vault spin.
        /// </summary>
        int LastSpin { get; }

        /// <summary>
        /// If the user didn't win anything from a global vault, award him with compensation coins
        /// </summary>
        bool AwardCompensation { get; }
    }
}
