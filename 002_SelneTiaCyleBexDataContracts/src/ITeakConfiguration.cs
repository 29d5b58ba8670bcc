namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Defines some of the fields that are expected in the server configuration.
    /// </summary>
    public interface ITeakConfiguration
    {
        /// <summary>
        /// Teak integration switch and its secret.
        /// </summary>
        bool TeakEnabled { get; }
        
        string TeakSecret { get; }
    }
}
