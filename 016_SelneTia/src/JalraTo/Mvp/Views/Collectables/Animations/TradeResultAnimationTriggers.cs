/*
 * Trade result animation triggers for single or dual item enter and exit, and for starting the
 * multiplier.
 */
namespace SelneTia.JalraTo.Mvp.Views.Collectables.Animations
{
    public enum TradeResultAnimationTriggers
    {
        SingleItemEnter,
        SingleItemExit,
        DualItemEnter,
        DualItemExit,
        StartTradeMultiplier
    }
}
