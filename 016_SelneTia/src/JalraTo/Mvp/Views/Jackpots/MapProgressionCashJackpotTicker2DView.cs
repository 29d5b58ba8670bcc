/*
 * A ticker view that, on a display type change, passes the type to both the map progression
 * mediator and a TextMeshProUGUI linked jackpot handler. It then registers the mediator's top bar
 * value and label texts with the handler. The mediator is SlotMediator cast to its subtype and
 * cached once the cast is non-null.
 */
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.Mvp.Presenters.Jackpots;
using SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    [RequireComponent(typeof(JackpotTickerPresenter))]
    public class MapProgressionCashJackpotTicker2DView : SnappedLinkJackpotTicker2DView
    {
        private CashManMapProgressionLinkSlotMediator _cashManMapProgressionLinkSlotMediator;

        public CashManMapProgressionLinkSlotMediator CashManMapProgressionLinkSlotMediator
        {
            get
            {
                if (_cashManMapProgressionLinkSlotMediator == null)
                {
                    _cashManMapProgressionLinkSlotMediator = SlotMediator as CashManMapProgressionLinkSlotMediator;
                }

                return _cashManMapProgressionLinkSlotMediator;
            }
        }

        public override void SetDisplayType(LinkedJackpotDispayType dispayType)
        {
            base.SetDisplayType(dispayType);
            CashManMapProgressionLinkSlotMediator.SetDisplayType(dispayType);
            if (JackpotHandler is LinkedJackpotHandler<TextMeshProUGUI> jackpotHandler)
            {
                jackpotHandler.SetDisplayType(DispayType);
                // This comes after the handler's SetDisplayType has cleared its tier cache, so
                // these texts become the first shared tier's components. A null value or label is
                // left for lookup by tag.
                jackpotHandler.SetLinkedJackpotText(CashManMapProgressionLinkSlotMediator.GetTopBarValue(),
                    CashManMapProgressionLinkSlotMediator.GetTopBarLabel());
            }
        }
    }
}
