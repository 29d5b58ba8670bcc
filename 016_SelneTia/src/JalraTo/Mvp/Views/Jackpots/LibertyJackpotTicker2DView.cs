/*
 * A ticker view that, on a display type change, forwards the type to a linked jackpot handler
 * working on TextMeshProUGUI. It then gives that handler the mediator's shared value text. The
 * mediator is SlotMediator cast to CashmanLibertyLinkSlotMediator and cached once the cast is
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
    public class LibertyJackpotTicker2DView : SnappedLinkJackpotTicker2DView
    {
        private CashmanLibertyLinkSlotMediator _cashmanLibertyLinkSlotMediator;

        public CashmanLibertyLinkSlotMediator CashmanLibertyLinkSlotMediator
        {
            get
            {
                if (_cashmanLibertyLinkSlotMediator == null)
                {
                    _cashmanLibertyLinkSlotMediator = SlotMediator as CashmanLibertyLinkSlotMediator;
                }

                return _cashmanLibertyLinkSlotMediator;
            }
        }

        public override void SetDisplayType(LinkedJackpotDispayType dispayType)
        {
            base.SetDisplayType(dispayType);
            if (JackpotHandler is LinkedJackpotHandler<TextMeshProUGUI> jackpotHandler)
            {
                jackpotHandler.SetDisplayType(DispayType);
                // This runs after the handler has cleared its tier cache. Number 0 targets the
                // first shared tier, and its label is found by tag.
                jackpotHandler.SetLinkedJackpotText(CashmanLibertyLinkSlotMediator.GetSharedValue(), null);
            }
        }
    }
}
