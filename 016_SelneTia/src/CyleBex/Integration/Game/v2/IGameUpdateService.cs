using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Integration.Game.v2
{
    /// <summary>
    /// Same refresh contract as the older service, but keyed by a game configuration instead of an
    /// id.
    /// </summary>
    public interface IGameUpdateService
    {
        /// <summary>
        /// Without forceUpdate the first call waits one interval, for data that has just come.
        /// </summary>
        void StartJackpotUpdate(IGameConfiguration game = null, bool forceUpdate = true);
        void StopJackpotUpdate();
        int JackpotLoadInterval { get; }
    }
}
