/*
 * Timer alert for the next trade: it points the base class at the model's trade-in timer and
 * trade-timer completion flag, and shows only while an album is current and that timer has not
 * completed.
 */
using SelneTia.JalraTo.Core.Util.Timer;
using SelneTia.JalraTo.Mvp.Models.Collectables;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Alerts
{
    public class TradeInTimerAlertPresenter : TimerAlertPresenter
    {
        private string _timerPrintFormat;

        private ICashmanCollectablesModel CollectablesModel => Locator.Get<ICashmanCollectablesModel>();
        protected override ISharedCountdownTimer Timer => CollectablesModel.TradeInTimer;
        protected override BindableProperty<bool> TimerComplete => CollectablesModel.IsTradeTimerComplete;
        public override string TimerPrintFormat => "Next Trade in: {0}";
        private bool HasActiveAlbum => CollectablesModel.CurrentAlbum.Value != null;

        /// <summary>
        /// Adds an album check to the base rule, so the alert stays hidden with no album even when
        /// the timer is still running.
        /// </summary>
        protected override bool ShouldShow => HasActiveAlbum && !TimerComplete.Value;
    }
}
