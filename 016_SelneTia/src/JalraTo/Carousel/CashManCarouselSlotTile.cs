/*
 * Binds the generic carousel slot to this carousel's base tile view.
 */
using SelneTia.JalraTo.Carousel.Generic;

namespace SelneTia.JalraTo.Carousel
{
    public class CashManCarouselSlotTile : CarouselSlot<CashManCarouselBaseTileView>
    {
    }
}
