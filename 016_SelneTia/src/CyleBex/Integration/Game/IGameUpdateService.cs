/*
 * Starts and stops periodic jackpot updates, optionally for one game id, at an exposed interval.
 */
namespace SelneTia.CyleBex.Integration.Game
{
    public interface IGameUpdateService
    {
        void StartJackpotUpdate(int? gameId = null);
        void StopJackpotUpdate();
        int JackpotLoadInterval { get; }
    }
}
