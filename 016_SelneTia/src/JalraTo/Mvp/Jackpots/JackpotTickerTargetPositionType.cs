/*
 * Positions for a jackpot ticker; Undefined is the default value 0.
 */
namespace SelneTia.JalraTo.Mvp.Jackpots
{
    public enum JackpotTickerTargetPositionType
    {
        Undefined,
        Top,
        Left,
        Right,
        Center
    }
}
