namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Result of connecting Facebook, possibly merging accounts.
    /// </summary>
    public interface IFacebookConnectedData : IErrorableData
    {
        /// <summary>
        /// This will be true if the user's FB account was already connected to another BG account
        /// </summary>
        bool AccountsMerged { get; }

        /// <summary>
        /// IPlayer instance with latest user data
        /// </summary>
        IPlayer User { get; }
    }
}
