/*
 * View contract for the collectables home buttons. It covers the trade button state and
 * availability, the duplicate amount and a trade tooltip.
 */
using JalraTo.MVP.Presenters;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    public interface ICollectablesHomeScreenButtonsView : IBaseView
    {
        void SetTradeButtonState(bool isDisabled);
        void SetTradeAvailability(bool isAvailable);
        void SetDuplicateAmount(long duplicateAmount);
        void ShowTradeTooltip(long minStars);
    }
}
