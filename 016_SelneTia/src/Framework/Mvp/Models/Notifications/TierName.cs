/*
 * Jackpot tier names, from Grand at zero to Mini at three; Unknown is -1.
 */
namespace SelneTia.Framework.Mvp.Models.Notifications
{
    public enum TierName
    {
        Unknown = -1,
        Grand = 0,
        Major = 1,
        Minor = 2,
        Mini = 3
    }
}
