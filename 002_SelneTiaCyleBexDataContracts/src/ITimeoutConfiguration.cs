namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Defines some of the fields that are expected in the server configuration.
    /// </summary>
    public interface ITimeoutConfiguration
    {
        /// <summary>
        /// Load and response limits; the units are not stated here.
        /// </summary>
        int MaxGameLoadTime { get; }
        int MaxResponseTime { get; }
        int HighResponsesLimit { get; }
    }
}
