/*
 * Snapped-link ticker for Cashman Craze games. It forwards each display-type change to its Cashman
 * Craze slot mediator. When the jackpot handler is a LinkedJackpotHandler, it also passes the new
 * display type to the handler and refreshes the linked jackpot text with the mediator's top-bar
 * value.
 */
namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    using SelneTia.JalraTo.Carousel;
    using JackpotHandler;
    using Presenters.Jackpots;
    using UnityEngine;

    [RequireComponent(typeof(JackpotTickerPresenter))]
    public class CashmanCrazeJackpotTicker2DView : SnappedLinkJackpotTicker2DView
    {
        #region members

        private CashmanCrazeLinkSlotMediator _cashmanCrazeCashLinkSlotMediator;

        #endregion

        #region properties

        /// <summary>
        /// Lazily casts SlotMediator. If the cast fails the field stays null and is tried again on
        /// the next access, and SetDisplayType would then fail on the null mediator.
        /// </summary>
        public CashmanCrazeLinkSlotMediator CashmanCrazeLinkSlotMediator => _cashmanCrazeCashLinkSlotMediator ?? (_cashmanCrazeCashLinkSlotMediator = SlotMediator as CashmanCrazeLinkSlotMediator);

        #endregion

        #region public

        public override void SetDisplayType(LinkedJackpotDispayType dispayType)
        {
            base.SetDisplayType(dispayType);
            // The base class updates the view first, and then the mediator gets the same display
            // type.
            CashmanCrazeLinkSlotMediator.SetDisplayType(dispayType);

            // The Cashman Craze and Fever handlers derive from LinkedJackpotHandler, so this check
            // also covers them.
            if (JackpotHandler is LinkedJackpotHandler<TMPro.TextMeshProUGUI>)
            {
                var linckedJackpotHandler = JackpotHandler as LinkedJackpotHandler<TMPro.TextMeshProUGUI>;
                linckedJackpotHandler.SetDisplayType(DispayType);
                // Only the top-bar value is passed, so the text call uses its default label and
                // slot.
                linckedJackpotHandler.SetLinkedJackpotText(CashmanCrazeLinkSlotMediator.GetTopBarValue());
            }
        }
        #endregion
    }
}
