/*
 * Declares an in-game jackpot won view that adds nothing to BaseInGameJackpotWonView.
 */
using SelneTia.JalraTo.CashmanRewards.Views.Jackpots.SingleJackpotWin.Control;

namespace JalraTo.Mvp.Views.Jackpots
{
    public class MysteryGiftInGameJackpotWonView : BaseInGameJackpotWonView
    {
    }
}
