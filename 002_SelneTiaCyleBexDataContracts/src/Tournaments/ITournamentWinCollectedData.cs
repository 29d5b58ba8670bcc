using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.DataContracts.Tournaments
{
    /// <summary>
    /// Data returned as a response to the TournamentWinCollect request.
    /// </summary>
    public interface ITournamentWinCollectedData : IErrorableData
    {
        /// <summary>
        /// Current user information.
        /// </summary>
        IPlayer User { get; }
    }
}
