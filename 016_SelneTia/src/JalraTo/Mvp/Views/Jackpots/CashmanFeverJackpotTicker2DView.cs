/*
 * Snapped-link ticker for Cashman Fever games. On a display-type change it updates the base view
 * and the Cashman Fever slot mediator. If the handler is a LinkedJackpotHandler, it also sets the
 * handler's display type and writes the mediator's top-bar value and label into linked slot 0.
 */
namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    using SelneTia.JalraTo.Carousel;
    using JackpotHandler;
    using Presenters.Jackpots;
    using UnityEngine;

    [RequireComponent(typeof(JackpotTickerPresenter))]
    public class CashmanFeverJackpotTicker2DView : SnappedLinkJackpotTicker2DView
    {
        #region members

        private CashmanFeverLinkSlotMediator _cashmanFeverLinkSlotMediator;

        #endregion

        #region properties

        public CashmanFeverLinkSlotMediator CashmanFeverLinkSlotMediator
        {
            get
            {
                // The mediator is cached only after a successful cast. A SlotMediator of another
                // type returns null here each time.
                if (_cashmanFeverLinkSlotMediator == null)
                {
                    _cashmanFeverLinkSlotMediator = SlotMediator as CashmanFeverLinkSlotMediator;
                }
                return _cashmanFeverLinkSlotMediator;
            }
        }

        #endregion

        #region public

        public override void SetDisplayType(LinkedJackpotDispayType dispayType)
        {
            base.SetDisplayType(dispayType);
            CashmanFeverLinkSlotMediator.SetDisplayType(dispayType);

            // The `as` cast yields null for handlers that are not linked, so those handlers skip
            // the text refresh.
            var linkedHandler = JackpotHandler as LinkedJackpotHandler<TMPro.TextMeshProUGUI>;
            if (linkedHandler != null)
            {
                linkedHandler.SetDisplayType(DispayType);
                // Unlike the Craze view, this one passes the mediator's label explicitly and
                // targets slot index 0.
                linkedHandler.SetLinkedJackpotText(
                    CashmanFeverLinkSlotMediator.GetTopBarValue(),
                    CashmanFeverLinkSlotMediator.GetTopBarLabel(),
                    0);
            }
        }
        #endregion
    }
}
