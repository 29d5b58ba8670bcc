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
        Complete,

        /// <summary>
        /// No meter was held before: the status a meter is compared with when it first arrives.
        /// </summary>
        Empty,

        /// <summary>
        /// The names the domain manager gives the two server states above.
        /// </summary>
        Active = InProgress,
        Completed = Complete
    }
}
