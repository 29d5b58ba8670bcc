/*
 * Trade animation triggers, listed from enter to exit through the box and coins phases.
 */
namespace SelneTia.JalraTo.Mvp.Views.Collectables.Animations
{
    public enum TradeAnimationTrigger
    {
        TradeEnter,
        BoxEnter,
        TradeBox,
        BoxExit,
        CoinsEnter,
        TradeCoins,
        CoinsExit,
        TradeExit
    }
}
