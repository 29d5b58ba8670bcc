/*
 * Shows the in-game multiplier and its progress bar. Awake subscribes to the presenter's
 * multiplier, XP and notification events, then fills in the label, bar and multiplier text from
 * current values. The multiplier and XP events only fire animator triggers. The public
 * UpdateProgress, UpdateMultiplierText and ShowNotification make the visible changes when called.
 */
namespace SelneTia.JalraTo.CashmanRewards.Views
{
    using DG.Tweening;
    using Framework.Mvp;
    using Framework.StateMachine;
    using Mvp.Localization;
    using Presenters;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(InGameMultiplierPresenter))]
    public class InGameMultiplierView : ViewBehaviour<InGameMultiplierPresenter>, IEnterStateHandler, IExitStateHandler
    {
        public Animator ProgressAnimator;
        public Animator NotificationAnimator;
        public Text MultiplierIncreasedText;
        public Text MultiplierValueText;
        public Text IndicatorMultiplierValueText;
        public Image ProgressMask;

        /// <summary>
        /// Set by a multiplier change, so the next UpdateProgress fills the bar to the top instead
        /// of to the current progress.
        /// </summary>
        private bool _levelUpInProgress;

        private void Awake()
        {
            Presenter.MultiplierChanged += OnMultiplierChanged;
            Presenter.XpChanged += OnXPChanged;
            Presenter.NotificationsEnabledChanged += OnNotificationsEnabledChanged;
            GetInitialData();
        }

        private void GetInitialData()
        {
            MultiplierIncreasedText.text = Translate(TranslationKeys.IN_GAME_MULTIPLIER_CHANGE_NOTIFICATION_LABEL);
            ProgressMask.fillAmount = Presenter.CurrentLevelProgress;
            UpdateMultiplierText();
        }

        private void OnMultiplierChanged()
        {
            _levelUpInProgress = true;
            ProgressAnimator.SetTrigger("Increase");  
            // Increase and LevelUp are set together; OnXPChanged pairs Increase with Empty
            // instead.
            ProgressAnimator.SetTrigger("LevelUp");
        }

        public void UpdateMultiplierText()
        {
            MultiplierValueText.text = "x" + Presenter.CurrentMultiplier;
            IndicatorMultiplierValueText.text = "x" + Presenter.CurrentMultiplier;
        }

        public void UpdateProgress()
        {
            // Tweens from the bar's current fill over half a second: to 1 after a level-up,
            // otherwise to the presenter's progress, for example 0.2 to 0.65. The flag is cleared
            // at once, so the next call goes to the real progress.
            DOTween.To(value =>
            {
                ProgressMask.fillAmount = value;
            }, ProgressMask.fillAmount, _levelUpInProgress ? 1 : Presenter.CurrentLevelProgress, 0.5f);

            _levelUpInProgress = false;
        }

        public void ShowNotification()
        {
            TriggerNotificationAnimation();
        }

        private void OnNotificationsEnabledChanged(bool state)
        {
            // Shows or hides the whole notification object.
            NotificationAnimator.gameObject.SetActive(state);
        }

        private void OnXPChanged()
        {
            if (ProgressAnimator != null)
            {
                ProgressAnimator.SetTrigger("Increase");
                ProgressAnimator.SetTrigger("Empty");
            }
        }

        private void TriggerNotificationAnimation()
        {
            NotificationAnimator.SetTrigger("Open");
        }

        public void OnEnterState()
        {
            
        }

        public void OnExitState()
        {
            
        }
    }
}
