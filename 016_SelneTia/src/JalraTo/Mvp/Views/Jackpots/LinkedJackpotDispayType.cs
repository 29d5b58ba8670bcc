/*
 * Linked jackpot display mode, either Single or Shared. Single is the zero default.
 */
namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    public enum LinkedJackpotDispayType
    {
        Single,
        Shared
    }
}
