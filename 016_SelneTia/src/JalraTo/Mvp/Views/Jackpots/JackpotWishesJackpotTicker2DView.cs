/*
 * A ticker view that, on a display type change, forwards the type to a linked jackpot handler
 * working on TextMeshProUGUI. It then gives that handler the mediator's shared value text. The
 * mediator is SlotMediator cast to JackpotWishesSlotMediator and cached once the cast is non-null.
 */
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.Mvp.Presenters.Jackpots;
using SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    [RequireComponent(typeof(JackpotTickerPresenter))]
    public class JackpotWishesJackpotTicker2DView : SnappedLinkJackpotTicker2DView
    {
        private JackpotWishesSlotMediator _jackpotWishesSlotMediator;

        public JackpotWishesSlotMediator JackpotWishesSlotMediator
        {
            get
            {
                if (_jackpotWishesSlotMediator == null)
                {
                    _jackpotWishesSlotMediator = SlotMediator as JackpotWishesSlotMediator;
                }

                return _jackpotWishesSlotMediator;
            }
        }

        public override void SetDisplayType(LinkedJackpotDispayType dispayType)
        {
            base.SetDisplayType(dispayType);
            if (JackpotHandler is LinkedJackpotHandler<TextMeshProUGUI> jackpotHandler)
            {
                jackpotHandler.SetDisplayType(DispayType);
                // This runs after the handler's SetDisplayType has cleared its tier cache. The
                // number defaults to 0, so this sets the value of the first shared tier, and the
                // label is left for lookup by tag.
                jackpotHandler.SetLinkedJackpotText(JackpotWishesSlotMediator.GetSharedValue(), null);
            }
        }
    }
}
