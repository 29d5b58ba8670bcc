/*
 * A ticker view that, on a display type change, passes the type to both the double-up mediator and
 * a TextMeshProUGUI linked jackpot handler. It then registers the mediator's top bar value and
 * label texts with the handler. The mediator is SlotMediator cast to its subtype and cached once
 * the cast is non-null.
 */
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.Mvp.Presenters.Jackpots;
using SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    [RequireComponent(typeof(JackpotTickerPresenter))]
    public class MightyCashDoubleUpJackpotTicker2DView : SnappedLinkJackpotTicker2DView
    {
        private CashManMightyCashDoubleUpLinkSlotMediator _mightyCashDoubleUpLinkSlotMediator;

        public CashManMightyCashDoubleUpLinkSlotMediator CashManMightyCashDoubleUpLinkSlotMediator
        {
            get
            {
                if (_mightyCashDoubleUpLinkSlotMediator == null)
                {
                    _mightyCashDoubleUpLinkSlotMediator = SlotMediator as CashManMightyCashDoubleUpLinkSlotMediator;
                }

                return _mightyCashDoubleUpLinkSlotMediator;
            }
        }

        public override void SetDisplayType(LinkedJackpotDispayType dispayType)
        {
            base.SetDisplayType(dispayType);
            CashManMightyCashDoubleUpLinkSlotMediator.SetDisplayType(dispayType);
            if (JackpotHandler is LinkedJackpotHandler<TextMeshProUGUI> jackpotHandler)
            {
                jackpotHandler.SetDisplayType(DispayType);
                // Ordered after the handler's SetDisplayType, which clears its tier cache. With
                // number 0, both texts go to the first shared tier, and a null one falls back to
                // lookup by tag.
                jackpotHandler.SetLinkedJackpotText(CashManMightyCashDoubleUpLinkSlotMediator.GetTopBarValue(),
                    CashManMightyCashDoubleUpLinkSlotMediator.GetTopBarLabel());
            }
        }
    }
}
