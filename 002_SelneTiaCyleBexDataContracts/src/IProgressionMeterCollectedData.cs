namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// The data model that is sent to the client when a progression meter is collected.
    /// </summary>
    public interface IProgressionMeterCollectedData : IErrorableData
    {
        /// <summary>
        /// The user information.
        /// </summary>
        IPlayer User { get; }
    }
}
