namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// The progression meter status.
    /// </summary>
    public enum ProgressionMeterStatus
    {
        /// <summary>
        /// The status can not be determined.
        /// </summary>
        Unknown,

        /// <summary>
        /// The progression meter is still in progress.
        /// </summary>
        InProgress,

        /// <summary>
        /// The progression meter is complete.
        /// </summary>
        Complete
    }
}
