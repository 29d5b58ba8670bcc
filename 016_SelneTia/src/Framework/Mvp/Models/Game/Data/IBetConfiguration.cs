/*
 * Contract for the bet state of a session: the available bet amounts, level bounds, the current
 * index and the totals, plus methods to change the level or total bet.
 */
namespace SelneTia.Framework.Mvp.Models.Game.Data
{
    public interface IBetConfiguration
    {
        long[] AvailableBets { get; }
        uint MaxBetLevel { get; }
        uint MinBetLevel { get; }
        long TotalBet { get; }
        long LineBet { get; }
        long BetMultiplier { get; }
        uint BetIndex { get; }

        void ChangeLevel(int value);
        void ChangeTotalBet(long value);
    }
}
