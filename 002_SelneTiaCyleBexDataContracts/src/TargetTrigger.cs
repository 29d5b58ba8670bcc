namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// A trigger for rewarding meters. e.g. total coins won.
    /// </summary>
    public enum TargetTrigger
    {
        /// <summary>
        /// Default, unassigned value.
        /// </summary>
        None,

        /// <summary>
        /// Unknown differs from None, the unassigned default.
        /// </summary>
        Unknown,

        /// <summary>
        /// Total coins won.
        /// </summary>
        CoinsWon,

        /// <summary>
        /// Total coins spent.
        /// </summary>
        CoinsSpent,

        /// <summary>
        /// Total spins.
        /// </summary>
        SpinsCount
    }
}
