/*
 * Shows the current mission's progress as the same fill amount on several bar images, next to a
 * button that hands control to the presenter. Between OnEnterState and OnExitState the view
 * listens for mission progress state changes. Each change can zero the bars, sets whether the
 * button is enabled, and fires the matching animator trigger through the animation event system on
 * the same GameObject. Bars are set directly by ProgressJumpTo, while ProgressTweenTo animates
 * them toward the presenter's progress and clamps every step.
 */
namespace SelneTia.JalraTo.Mvp.Views {
    #region Usings

    using System;
    using System.Linq;
    using Animations;
    using Core.Extensions.CSharp;
    using DG.Tweening;
    using JetBrains.Annotations;
    using Localization;
    using Missions;
    using Notifications;
    using Presenters;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    #endregion

    /// <summary>
    /// Unity adds the presenter alongside this view, so the base class can rely on one being
    /// present.
    /// </summary>
    [RequireComponent(typeof(CashmanMissionProgressPresenter))]
    public class CashmanMissionProgressView : CashmanViewBehaviour<CashmanMissionProgressPresenter> {
        #region Fields

        /// <summary>
        /// Every bar receives the same fill amount.
        /// </summary>
        [SerializeField] private Image[] _missionProgressBars;
        [SerializeField] private Button _buttonMissions;

        [CanBeNull]
        [SerializeField] private TextMeshProUGUI _labelText;

        [CanBeNull]
        [SerializeField] private TextMeshProUGUI _labelShadowText;

        /// <summary>
        /// Used only when the presenter reports portrait; Awake then swaps it into the Animator on
        /// this GameObject.
        /// </summary>
        [CanBeNull]
        [SerializeField] private RuntimeAnimatorController _animatorControllerPortrait;

        /// <summary>
        /// Cached by AnimatorSystem after the first lookup.
        /// </summary>
        private IAnimationEventSystem<CashmanMissionProgressState> _animatorSystem;

        private CashmanMissionProgressState _currentMissionProgressState;

        private Tweener _tween;
        /// <summary>
        /// The last fill written to the bars; ProgressTweenTo also uses it as the starting point.
        /// </summary>
        private float _currentProgress;
        private float _currentProgressRemap;
        private float _tweenBaseProgress;
        private float _tweenTargetProgress;
        private float _currentDeltaProgress;
        private float _remapProgressMeterValue;
        private bool _interactable;

        #endregion

        #region Properties

        private IAnimationEventSystem<CashmanMissionProgressState> AnimatorSystem {
            // Looked up on this GameObject on first use and cached after that.
            get { return _animatorSystem ?? (_animatorSystem = GetComponent<IAnimationEventSystem<CashmanMissionProgressState>>()); }
        }

        private bool Interactable {
            // The button is enabled only when this view allows it and the shared
            // UI-enabled-and-state-active flag is set.
            get { return _interactable && UiEnabledAndStateActive.Value; }
            set {
                _interactable = value;
                UpdateButtonsState();
            }
        }

        #endregion

        #region Protected/Private Methods
        protected override void Awake() {
            base.Awake();

            if(Presenter.IsApplicationInPortrait && _animatorControllerPortrait != null) {
                GetComponent<Animator>().runtimeAnimatorController = _animatorControllerPortrait;
            }

            _buttonMissions.onClick.AddListener(OnButtonMissionsClicked);
            // Stays UNKNOWN until OnEnterState reads the presenter's actual state.
            _currentMissionProgressState = CashmanMissionProgressState.UNKNOWN;
        }

        public override void OnEnterState() {
            base.OnEnterState();
            Presenter.MissionProgressStateChange += OnMissionStateChange;
            // Applies the current state straight after subscribing, so the view matches the
            // presenter without waiting for the next change.
            OnMissionStateChange(Presenter.MissionProgressState);
            UpdateMissionsLabel();
            // Runs after the state change, so a bar zeroed for UNKNOWN or COMMING_SOON is refilled
            // here whenever a current mission exists.
            UpdateMissionProgress();
        }

        public override void OnExitState() {
            base.OnExitState();
            // The view stops reacting while out of state; the bars keep their last fill.
            Presenter.MissionProgressStateChange -= OnMissionStateChange;
        }

        protected override void UpdateButtonsState() {
            base.UpdateButtonsState();
            if(_buttonMissions != null) {
                _buttonMissions.interactable = Interactable;
            }
        }
        #region Mission related

        private void OnMissionStateChange(CashmanMissionProgressState updateMissionProgressState) {
            _currentMissionProgressState = updateMissionProgressState;

            // In these two states there is no progress to show, so the bars drop to empty.
            if(_currentMissionProgressState == CashmanMissionProgressState.UNKNOWN || _currentMissionProgressState == CashmanMissionProgressState.COMMING_SOON) {
                ProgressJumpTo(0f);
            }

            Interactable = ShouldEnableMissionButton();

            EvaluateMissionStateChange();
        }

        private bool ShouldEnableMissionButton() {
            // The button is disabled for UNKNOWN, COMMING_SOON and COMPLETE, and enabled for every
            // other state.
            return _currentMissionProgressState != CashmanMissionProgressState.UNKNOWN
                   && _currentMissionProgressState != CashmanMissionProgressState.COMMING_SOON
                   && _currentMissionProgressState != CashmanMissionProgressState.COMPLETE;
        }

        private void EvaluateMissionStateChange() {
            // Fires the animator trigger for the current state with no callback attached.
            AnimatorSystem.SetAnimationTriggerAndEventCallback(_currentMissionProgressState, null, true);
        }

        private void UpdateMissionProgress() {
            // Without a current mission the bars keep whatever fill they had.
            if(!Presenter.HasCurrentMission) {
                return;
            }
            ProgressJumpTo(Presenter.MissionCurrentProgress);
        }

        private void UpdateMissionsLabel() {
            // Both labels are optional and are only updated when both are assigned; the shadow
            // gets the same translated text.
            if(_labelText != null && _labelShadowText != null) {
                var labelToUpdate = _labelText;
                var missionLabelValue = Translate(TranslationKeys.MISSION_GAME_TOP_BAR_LABEL);
                _labelShadowText.text = missionLabelValue;
                labelToUpdate.text = missionLabelValue;
            }
        }

        #endregion

        #region Button Events

        private void OnButtonMissionsClicked() {
            // Disabled before the presenter runs, so a second click cannot arrive during its
            // handling.
            Interactable = false;
            Presenter.OnButtonMissionsClicked();
        }

        #endregion

        #region Progress management

        /// <summary>
        /// Records the value and writes it to every bar.
        /// </summary>
        private void ProgressJumpTo(float progress) {
            _currentProgress = progress;
            foreach(var missionProgressBar in _missionProgressBars) {
                missionProgressBar.fillAmount = _currentProgress;
            }
        }

        /// <summary>
        /// Animates a delta from 0 up to the presenter's progress and adds it to the starting fill;
        /// with a start of 0.2 and a target of 0.5, the sum would run from 0.2 to 0.7 before
        /// OnTweenUpdateProgress clamps it to 0.5.
        /// </summary>
        private void ProgressTweenTo(float tweenTime) {
            _currentDeltaProgress = 0f;
            _tweenBaseProgress = _currentProgress;
            _tweenTargetProgress = Presenter.MissionCurrentProgress;
            _tween = DOTween.To(() => _currentDeltaProgress, x => {
                _currentDeltaProgress = x;
                _currentProgress = _tweenBaseProgress + _currentDeltaProgress;
            }, _tweenTargetProgress, tweenTime);
            _tween.OnUpdate(OnTweenUpdateProgress);
            _tween.OnComplete(OnTweenComplete);
        }

        private void OnTweenUpdateProgress() {
            // Clamping to the presenter's progress keeps the bars from overshooting it on any
            // frame.
            _currentProgress = Math.Min(_currentProgress, Presenter.MissionCurrentProgress);
            if(_currentProgress <= Presenter.MissionCurrentProgress) {
                ProgressJumpTo(_currentProgress);
            }
        }

        private void OnTweenComplete() {
            // Snaps to the exact presenter value when the tween ends.
            ProgressJumpTo(Presenter.MissionCurrentProgress);
        }
        #endregion


        #endregion
    }
}
