/*
 * Alert shown when an album is current, that album has a trade available and the trading feature
 * flag is on. It republishes whenever the duplicates balance or the trade-timer completion flag
 * changes.
 */
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Alerts
{
    public class TradeAlertPresenter : AlertPresenter
    {
        /// <summary>
        /// Resolved through the locator on every access, so each check reads the model registered
        /// at that moment.
        /// </summary>
        private ICashmanCollectablesModel CollectablesModel => Locator.Get<ICashmanCollectablesModel>();
        private bool HasCurrentAlbum => CollectablesModel.CurrentAlbum.Value != null;
        private IAlbum CurrentAlbum => CollectablesModel.CurrentAlbum.Value;

        /// <summary>
        /// HasCurrentAlbum comes first so that the short-circuiting &amp;&amp; never reads
        /// IsTradeAvailable on a null album.
        /// </summary>
        protected override bool ShouldShow => HasCurrentAlbum && CurrentAlbum.IsTradeAvailable && CollectablesModel.IsTradingFeatureEnabled.Value;

        protected override void LifeCycleSubscribe()
        {
            CollectablesModel.CurrentDuplicatesBalance.OnChange += OnBalanceChanged;
            CollectablesModel.IsTradeTimerComplete.OnChange += OnNextTradeTimerComplete;
        }

        protected override void LifeCycleUnsubscribe()
        {
            CollectablesModel.CurrentDuplicatesBalance.OnChange -= OnBalanceChanged;
            CollectablesModel.IsTradeTimerComplete.OnChange -= OnNextTradeTimerComplete;
        }

        /// <summary>
        /// The flag value passed in is ignored, because Publish re-evaluates ShouldShow from the
        /// model.
        /// </summary>
        private void OnNextTradeTimerComplete(bool isTradeTimerComplete)
        {
            Publish();
        }

        /// <summary>
        /// The balance is ignored for the same reason, so any change, including a drop to zero,
        /// only triggers a re-check.
        /// </summary>
        private void OnBalanceChanged(long duplicateBalance)
        {
            Publish();
        }
    }
}
