/*
 * A ticker view that, on a display type change, passes the type to the mighty cash mediator and to
 * a TextMeshProUGUI linked jackpot handler. It then registers the mediator's top bar value and
 * label texts with the handler. The mediator is SlotMediator cast to its subtype and cached once
 * non-null.
 */
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.Mvp.Presenters.Jackpots;
using SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    [RequireComponent(typeof(JackpotTickerPresenter))]
    public class MightyCashJackpotTicker2DView : SnappedLinkJackpotTicker2DView
    {
        private CashManMightyCashLinkSlotMediator _mightyCashLinkSlotMediator;

        public CashManMightyCashLinkSlotMediator CashManMightyCashLinkSlotMediator
        {
            get
            {
                if (_mightyCashLinkSlotMediator == null)
                {
                    _mightyCashLinkSlotMediator = SlotMediator as CashManMightyCashLinkSlotMediator;
                }

                return _mightyCashLinkSlotMediator;
            }
        }

        public override void SetDisplayType(LinkedJackpotDispayType dispayType)
        {
            base.SetDisplayType(dispayType);
            CashManMightyCashLinkSlotMediator.SetDisplayType(dispayType);
            if (JackpotHandler is LinkedJackpotHandler<TextMeshProUGUI> jackpotHandler)
            {
                jackpotHandler.SetDisplayType(DispayType);
                // This must follow the handler's SetDisplayType, because that call clears the tier
                // cache and would drop these texts.
                jackpotHandler.SetLinkedJackpotText(CashManMightyCashLinkSlotMediator.GetTopBarValue(),
                    CashManMightyCashLinkSlotMediator.GetTopBarLabel());
            }
        }
    }
}
