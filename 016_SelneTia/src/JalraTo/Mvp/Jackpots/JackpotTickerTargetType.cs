/*
 * Targets for a jackpot ticker. Each target is followed directly by its HighLimit variant, so base
 * targets take even values and HighLimit ones odd values.
 */
namespace SelneTia.JalraTo.Mvp.Jackpots
{
    public enum JackpotTickerTargetType
    {
        TileView,
        TileViewHighLimit,
        InGameTopBarView,
        InGameTopBarViewHighLimit,
        LightningLinkLeft,
        LightningLinkLeftHighLimit,
        LightningLinkRight,
        LightningLinkRightHighLimit,
        LightningLinkTop,
        LightningLinkTopHighLimit
    }
}
