/*
 * Drives the level text and experience fill from the presenter's user experience, and the loyalty,
 * settings and home buttons from the UI-enabled flag. Rises are tweened with DOTween and drops
 * jump. A level rise first fills the bar, may wait for a level-up animation outside this class,
 * then refills from zero. Changes that arrive mid-tween are held, only the latest, until the tween
 * completes.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Views;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using JalraTo.Core.Animations.Snappable;

namespace SelneTia.JalraTo.Views
{
    public class ExperienceBarView : Mvp.Views.ViewBehaviour<ExperienceBarPresenter>
    {
        public Button LoyaltyButton;
        public Button SettingsButton;
        public Button HomeButton;
        public Animator XpAnimation;

        public Text LevelText;
        public Image ExperienceBar;

        /// <summary>
        /// Seconds for a same-level fill; the fill to full and the refill after a level-up take 1
        /// second each.
        /// </summary>
        public const float TweenTime = 2;

        /// <summary>
        /// The level on display; incoming levels are compared with it to choose between a level-up
        /// and a plain experience change.
        /// </summary>
        private int _currentLevel = 1;
        private float _currentXpPercentage;
        /// <summary>
        /// While set, incoming experience is stored in _newExperience instead of being shown.
        /// </summary>
        private bool _isTweening;
        private IUserExperience _newExperience;
        /// <summary>
        /// While set, OnTweenComplete leaves _isTweening on until OnLevelUpAnimationCompleted.
        /// </summary>
        private bool _isLevelUpAnimating;
        private readonly Snapper _snapper = new Snapper();

        /// <summary>
        /// Raised when a level-up tween has filled the bar; with a listener (the level-up animation
        /// beside the bar) the bar waits there until FillExperienceBarToNewLevelFillValue.
        /// </summary>
        public event Action OnExperienceBarFilledToMax;

        public void Start()
        {
            SettingsButton.onClick.AddListener(OnSettingsButton);
            HomeButton.onClick.AddListener(OnHomeButton);
        }

        public void OnEnable()
        {
            Presenter.OnEnterStateEvent += OnEnterStateEventHandler;

            UIEnabled.OnChange += OnUIEnabledChanged;
            Presenter.UserExperience.OnChange += OnUserExperienceChanged;

            // Sync the buttons and the bar with the current values now, without waiting for the
            // next change.
            OnUIEnabledChanged(UIEnabled.Value);

            OnUserExperienceInitialized(Presenter.UserExperience.Value);
        }

        public void OnDisable()
        {
            Presenter.OnEnterStateEvent -= OnEnterStateEventHandler;

            UIEnabled.OnChange -= OnUIEnabledChanged;
            Presenter.UserExperience.OnChange -= OnUserExperienceChanged;
        }

        private void OnUserExperienceInitialized(IUserExperience value)
        {
            JumpExperienceTo(value.Level, value.Percentage);
        }

        private void OnEnterStateEventHandler()
        {
            // Settings and home are disabled on click; entering a state turns them back on, then
            // UIEnabled has the final say.
            SettingsButton.interactable = true;
            HomeButton.interactable = true;
            OnUIEnabledChanged(UIEnabled.Value);
        }

        private void OnSettingsButton()
        {            
            // Stays disabled until the next OnEnterStateEvent, so repeated clicks don't call
            // ToSettings again.
            SettingsButton.interactable = false;
            PlayClip("Button Click", 0, false, AudioGroups.Sounds);
            Presenter.ToSettings();
        }

        private void OnHomeButton()
        {            
            HomeButton.interactable = false;
            PlayClip("Button Click", 0, false, AudioGroups.Sounds);
            Presenter.ToLobby();
        }

        private void OnUIEnabledChanged(bool value)
        {
            LoyaltyButton.interactable = value;
            SettingsButton.interactable = value;
            HomeButton.interactable = value;
        }

        private void OnUserExperienceChanged(IUserExperience value)
        {
            int newLevel = value.Level;
            float newPercentage = value.Percentage;
            // Only the latest pending value is kept: changes to 0.4 and then 0.6 during a tween
            // leave only 0.6 to apply.
            if (_isTweening)
            {
                _newExperience = value;
                return;
            }

            if (_currentLevel != newLevel)
            {
                OnUserLevelChanged(newLevel, newPercentage);
            }
            else
            {
                OnUserXPChanged(newLevel, newPercentage);
            }
        }

        private void OnUserLevelChanged(int newLevel, float newPercentage)
        {
            // A higher level tweens around the bar; a lower level jumps with no animation.
            if (_currentLevel < newLevel)
            {
                TweenExperienceAroundTo(newLevel, newPercentage);
                ShowAnimation();
            }
            else
            {
                JumpExperienceTo(newLevel, newPercentage);
            }
        }

        private void OnUserXPChanged(int newLevel, float newPercentage)
        {
            // An equal percentage does nothing; a rise from 0.3 to 0.5 tweens over TweenTime,
            // while a fall jumps.
            if (_currentXpPercentage != newPercentage)
            {
                if (_currentXpPercentage < newPercentage)
                {
                    TweenExperienceTo(newPercentage);
                    ShowAnimation();
                }
                else
                {
                    JumpExperienceTo(newLevel, newPercentage);
                }
            }
        }

        private void JumpExperienceTo(int level, float percentage)
        {
            _currentLevel = level;
            LevelText.text = "LEVEL " + level;

            _currentXpPercentage = percentage;
            ExperienceBar.fillAmount = percentage;
        }

        private void TweenExperienceTo(float percentage)
        {
            _isTweening = true;
            // The target is stored at once, so changes compared during the tween already see the
            // new percentage.
            _currentXpPercentage = percentage;
            DOTween.To(() => ExperienceBar.fillAmount, x => ExperienceBar.fillAmount = x, percentage, TweenTime)
                .OnComplete(OnTweenComplete);
        }

        private void TweenExperienceAroundTo(int level, float percentage)
        {
            _isTweening = true;
            // Level and percentage are stored now, but the text keeps the old level until the
            // refill. E.g. level 4 at 0.8 to level 5 at 0.2: the bar goes 0.8 to 1, then reads
            // "LEVEL 5" and fills 0 to 0.2.
            _currentLevel = level;
            _currentXpPercentage = percentage;
            DOTween.To(() => ExperienceBar.fillAmount, x => ExperienceBar.fillAmount = x, 1, 1)
                .OnComplete(OnTweenAroundToComplete);
        }

        private void OnTweenAroundToComplete()
        {
            // With a listener, the refill is left to it: it must call
            // FillExperienceBarToNewLevelFillValue and later OnLevelUpAnimationCompleted, or
            // _isTweening stays set and changes are only queued.
            if (OnExperienceBarFilledToMax != null)
            {
                _isLevelUpAnimating = true;
                OnExperienceBarFilledToMax();
                return;
            }
            FillExperienceBarToNewLevelFillValue();
        }

        public void FillExperienceBarToNewLevelFillValue()
        {
            // The refill restarts from an empty bar, using the level and percentage stored when
            // the level-up tween began.
            ExperienceBar.fillAmount = 0;
            LevelText.text = "LEVEL " + _currentLevel;
            DOTween.To(() => ExperienceBar.fillAmount, x => ExperienceBar.fillAmount = x, _currentXpPercentage, 1).OnComplete(OnTweenComplete);
        }

        /// <summary>
        /// The level-up animation is over: experience kept while it played is applied now.
        /// </summary>
        public void OnLevelUpAnimationCompleted()
        {
            _isLevelUpAnimating = false;
            // Runs the completion that was held back: clears _isTweening and applies any queued
            // experience.
            OnTweenComplete();
        }

        /// <summary>
        /// Held until it completes, so it can be snapped to its end.
        /// </summary>
        public void AddSnappable(ISnappable snappable)
        {
            _snapper.AddSnappable(snappable);
        }

        private void OnTweenComplete()
        {
            // During a level-up animation the bar waits for OnLevelUpAnimationCompleted.
            if (_isLevelUpAnimating)
            {
                return;
            }
            _isTweening = false;
            // The replay runs with _isTweening clear, so it is shown and may start a new tween
            // rather than being queued again.
            if (_newExperience != null)
            {
                OnUserExperienceChanged(_newExperience);
                _newExperience = null;
            }
        }

        private void ShowAnimation()
        {
            // XpAnimation is optional; without it the bar still tweens.
            if (XpAnimation != null)
            {
                XpAnimation.SetTrigger("PlayAnimation");
            }
        }
    }
}
