/*
 * Describes the current bet as an index into the available bets, with level bounds and the current
 * and total bet.
 */
namespace SelneTia.Framework.Mvp.Models.Games
{
    public interface IBetConfiguration
    {
        uint CurrentBetIndex { get; }
        long[] AvailableBets { get; }
        uint MaxBetLevel { get; }
        uint MinBetLevel { get; }
        long CurrentBet { get; }
        long CurrentTotalBet { get; }
    }
}
