/*
 * Shows a timer alert's time string in a UI Text, on top of the base show/hide behaviour. It
 * subscribes to the presenter's DisplayTimer in Awake and removes the handler in OnDestroy. Each
 * string is written either raw or passed through the presenter's format.
 */
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Alerts;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Alerts
{
    public class TimerAlertView : AlertView<TimerAlertPresenter>
    {
        [SerializeField] private Text _text;

        private bool HasTimerPrintFormat
        {
            get
            {
                return String.IsNullOrEmpty(Presenter.TimerPrintFormat);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            Subscribe();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Unsubscribe();
        }

        private void Subscribe()
        {
            Presenter.DisplayTimer.AddListenerAndCallIt(OnTimerUpdate);
        }

        private void Unsubscribe()
        {
            Presenter.DisplayTimer.OnChange -= OnTimerUpdate;
        }

        private void OnTimerUpdate(string timeString)
        {
            // The property is true for a null or empty format, so the format is applied only when
            // one is set; e.g. format "Ends {0}" with "01:20" gives "Ends 01:20".
            _text.text = !HasTimerPrintFormat ? String.Format (Presenter.TimerPrintFormat, timeString) : timeString;
        }
    }
}
