using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Integration.Game.v2
{
    /// <summary>
    /// Same refresh contract as the older service, but keyed by a game configuration instead of an
    /// id.
    /// </summary>
    public interface IGameUpdateService
    {
        void StartJackpotUpdate(IGameConfiguration game = null);
        void StopJackpotUpdate();
        int JackpotLoadInterval { get; }
    }
}
