/*
 * Snapped-link ticker for Fast Cash games. A display-type change goes to the base view and the
 * Fast Cash slot mediator. A linked handler then receives the display type and two values: the
 * top-bar Grand value in the default slot and the Super value in slot 1.
 */
namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    using SelneTia.JalraTo.Carousel;
    using JackpotHandler;
    using Presenters.Jackpots;
    using UnityEngine;

    [RequireComponent(typeof(JackpotTickerPresenter))]
    public class FastCashJackpotTicker2DView : SnappedLinkJackpotTicker2DView
    {
        #region members

        private CashManFastCashLinkSlotMediator _cashManFastCashLinkSlotMediator;

        #endregion

        #region properties

        /// <summary>
        /// Lazily casts and caches SlotMediator as the Fast Cash mediator.
        /// </summary>
        public CashManFastCashLinkSlotMediator CashManFastCashLinkSlotMediator => _cashManFastCashLinkSlotMediator ?? (_cashManFastCashLinkSlotMediator = SlotMediator as CashManFastCashLinkSlotMediator);

        #endregion

        #region public

        public override void SetDisplayType(LinkedJackpotDispayType dispayType)
        {
            base.SetDisplayType(dispayType);
            CashManFastCashLinkSlotMediator.SetDisplayType(dispayType);

            if (JackpotHandler is LinkedJackpotHandler<TMPro.TextMeshProUGUI>)
            {
                var linckedJackpotHandler = JackpotHandler as LinkedJackpotHandler<TMPro.TextMeshProUGUI>;
                linckedJackpotHandler.SetDisplayType(DispayType);
                // Grand goes through the default overload, and Super goes explicitly to index 1
                // with a null label.
                linckedJackpotHandler.SetLinkedJackpotText(CashManFastCashLinkSlotMediator.GetTopBarGrandValue());
                linckedJackpotHandler.SetLinkedJackpotText(CashManFastCashLinkSlotMediator.GetTopBarSuperValue(), null, 1);
            }
        }
        #endregion
    }
}
