/*
 * Base for alerts tied to a shared countdown timer: the alert shows while the completion flag is
 * false, and every change of that flag republishes it. Subscribing listens to the flag through
 * AddListenerAndCallIt and registers this presenter with the timer, and unsubscribing undoes both.
 */
using SelneTia.JalraTo.Core.Util.Timer;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Alerts
{
    public abstract class TimerAlertPresenter : AlertPresenter, ITimerAlertPresenter
    {
        protected abstract ISharedCountdownTimer Timer { get; }
        public BindableProperty<string> DisplayTimer => Timer.DisplayTimer;
        /// <summary>
        /// Empty unless a subclass overrides it.
        /// </summary>
        public virtual string TimerPrintFormat => string.Empty;
        protected abstract BindableProperty<bool> TimerComplete { get; }

        protected override void LifeCycleSubscribe()
        {
            TimerComplete.AddListenerAndCallIt(OnTimerCompleteChanged);
            Timer.AddSubscriber(this);
        }

        protected override void LifeCycleUnsubscribe()
        {
            TimerComplete.OnChange -= OnTimerCompleteChanged;
            Timer.RemoveSubscriber(this);
        }

        public void OnTimerCompleteChanged(bool timerComplete)
        {
            Publish();
        }

        protected override bool ShouldShow => !TimerComplete.Value;
    }
}
