/*
 * A jackpot win variant that adds the game id, a multiplier, the tier position and a GDK session
 * id.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IInGameProgressiveJackpotWin : IJackpotWin
    {
        int GameId { get; }

        int Multiplier { get; }

        int TierPosition { get; }

        string GdkSessionId { get; }
    }
}
