/*
 * Displays one mission objective: its type icon, description, progress bar with percentage, coin
 * reward and a collect button, all read from a CashmanMissionObjectivePresenter. Awake resets the
 * widgets and registers OnObjectiveChanged on the presenter's Objective value, which rebuilds the
 * view, rebinds the objective events and, the first time only, binds the presenter's reward
 * events. A display state of LOCKED, ACTIVE, COLLECT or TICKED is recomputed from completion,
 * uncollected rewards and the presenter's lock flag, and each state applies its own serialized set
 * of UI changes. Collecting runs from the button to the presenter, then back through the started,
 * ready-for-animating, failed and completed events.
 */
namespace SelneTia.JalraTo.Mvp.Views {
    #region Usings

    using System;
    using System.Collections.Generic;
    using Core.Extensions;
    using Core.Extensions.CSharp;
    using SelneTia.CyleBex.Core.Logging;
    using SelneTia.CyleBex.Domains.Missions;
    using SelneTia.CyleBex.DataContracts;
    using Data.Jackpot2D;
    using DG.Tweening;
    using Localization;
    using Presenters;
    using TMPro;
    using UI;
    using UnityEngine;
    using UnityEngine.UI;

    #endregion

    public class CashmanMissionObjectiveView : CashmanViewBehaviour<CashmanMissionObjectivePresenter> {
        #region Constants

        /// <summary>
        /// Shown as a whole percent; for example, progress 0.456 becomes RoundToInt(45.6) = 46,
        /// giving "46 %".
        /// </summary>
        private const string progressTextTemplate = "{0} %";

        #endregion

        #region Fields

        [SerializeField] private Image _objectiveTypeSprite;
        [SerializeField] private TMP_Text _objectiveText;
        [SerializeField] private FilledImageLayoutGroup _progressFill;
        /// <summary>
        /// ResetView reads indexes 0, 1 and 2, so this array needs at least three sprites.
        /// </summary>
        [SerializeField] private Sprite[] _progressSpriteFill;
        /// <summary>
        /// Swapped in by OnObjectiveUpdated once the fill reaches about 1; indexes 0 to 2 are read,
        /// so it needs three sprites.
        /// </summary>
        [SerializeField] private Sprite[] _progressSpriteComplete;

        [SerializeField] private GameObject _coinRewardContainer;
        [SerializeField] private TMP_Text _coinRewardText;

        [SerializeField] private GameObject _percentageContainer;
        [SerializeField] private TMP_Text _percentageText;

        [SerializeField] private GameObject _collectContainer;
        [SerializeField] private Button _collectButton;

        [SerializeField] private GameObject _collected;

        /// <summary>
        /// One of these four items is applied per display state; the COLLECT state applies
        /// CollectedState.
        /// </summary>
        [SerializeField] private CollectionStateStateChangeItems ActiveState;
        [SerializeField] private CollectionStateStateChangeItems LockedState;
        [SerializeField] private CollectionStateStateChangeItems CollectedState;
        [SerializeField] private CollectionStateStateChangeItems TickedState;

        /// <summary>
        /// ResetView sets it to LOCKED; ViewRefreshStatus recomputes it before each
        /// EvaluateObjectiveState.
        /// </summary>
        private CashmanMissionObjectiveState _currentMissionObjectiveState;
        /// <summary>
        /// The view's own interactable request, combined with UIEnabled in the Interactable
        /// property.
        /// </summary>
        private bool _interactable;
        /// <summary>
        /// Set on the first objective change and never cleared; OnDestroy unbinds the presenter
        /// events whether or not it was set.
        /// </summary>
        private bool _boundToPresenter;

        #endregion

        #region Properties

        /// <summary>
        /// ObjectiveTypeSpritePath reads this without a null check, so it must be assigned before
        /// an objective is shown.
        /// </summary>
        public MissionObjectiveIconConfigurationDatabase ObjetiveIconConfigurationDatabase { get; set; }

        private string ObjectiveTypeSpritePath {
            // Evaluated on every access, so a single sprite load reads the database up to three
            // times.
            get { return ObjetiveIconConfigurationDatabase.GetObjectiveIconAssetPath(Presenter.Objective.Value.Type); }
        }

        /// <summary>
        /// Reading gives true only when this view allows it and the shared UIEnabled flag is on;
        /// writing stores the request and pushes the result to the collect button at once.
        /// </summary>
        private bool Interactable {
            get { return _interactable && UIEnabled.Value; }
            set {
                _interactable = value;
                UpdateButtonsState();
            }
        }

        #endregion

        #region Protected/Private Methods

        /// <summary>
        /// Widgets are reset before the objective listener is registered, so InitView always starts
        /// from the blank layout.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            ResetView();
            _collectButton.onClick.AddListener(OnButtonCollectRewardsClick);

            Presenter.Objective.AddListenerAndCallIt(OnObjectiveChanged);
        }

        /// <summary>
        /// Removes the click listener, the presenter event handlers and the objective event
        /// handlers so the presenter keeps no callbacks into a destroyed view.
        /// </summary>
        protected override void OnDestroy() {
            _collectButton.onClick.RemoveAllListeners();
            UnBindFromPresenter();
            UnBindFromObjectiveEvents();
        }

        private void OnViewInteractableChange(bool interactable) {
            Interactable = interactable;
        }

        /// <summary>
        /// Extends the base button refresh so the collect button follows Interactable as well.
        /// </summary>
        protected override void UpdateButtonsState() {
            base.UpdateButtonsState();
            if(_collectButton != null) {
                _collectButton.interactable = Interactable;
            }
        }
        #region Binding/unbinding

        private void BindToPresenter() {
            // The presenter's ViewInteractable value drives the same path as reward events,
            // through OnViewInteractableChange.
            Presenter.ViewInteractable.AddListenerAndCallIt(OnViewInteractableChange);
            Presenter.RewardsCollectStarted += OnRewardsCollectStarted;
            Presenter.RewardsReadyForAnimating += OnRewardsReadyForAnimating;
            Presenter.RewardsCollectFailed += OnRewardsCollectFailed;
            Presenter.RewardsCollectCompleted += OnRewardsCollectCompleted;

            Presenter.ViewRefreshStatus += ViewRefreshStatus;
        }

        private void UnBindFromPresenter() {
            Presenter.ViewInteractable.FlushListeners();
            Presenter.RewardsCollectStarted -= OnRewardsCollectStarted;
            Presenter.RewardsReadyForAnimating -= OnRewardsReadyForAnimating;
            Presenter.RewardsCollectFailed -= OnRewardsCollectFailed;
            Presenter.RewardsCollectCompleted -= OnRewardsCollectCompleted;

            Presenter.ViewRefreshStatus -= ViewRefreshStatus;
        }

        private void BindToObjectiveEvents() {
            // With no objective there is nothing to bind; removing before adding keeps each
            // handler subscribed once across repeated objective changes.
            if(Presenter.Objective.Value == null) {
                return;
            }
            Presenter.ObjectiveUpdate -= OnObjectiveUpdated;
            Presenter.RewardsUnlocked -= OnObjectiveRewardsUnlocked;
            Presenter.ObjectiveUpdate += OnObjectiveUpdated;
            Presenter.RewardsUnlocked += OnObjectiveRewardsUnlocked;
        }

        private void UnBindFromObjectiveEvents() {
            // Mirrors BindToObjectiveEvents, so it does nothing when no objective is set.
            if(Presenter.Objective.Value == null) {
                return;
            }
            Presenter.ObjectiveUpdate -= OnObjectiveUpdated;
            Presenter.RewardsUnlocked -= OnObjectiveRewardsUnlocked;
        }

        #endregion
        
        #region  View utils

        /// <summary>
        /// Puts every widget into its blank form: empty texts, fill sprites at zero fill, all
        /// containers hidden, and the LOCKED state.
        /// </summary>
        private void ResetView() {
            _objectiveText.text = string.Empty;
            _percentageText.text = string.Empty;
            _coinRewardText.text = string.Empty;

            _progressFill.ReplaceSprites(_progressSpriteFill[0], _progressSpriteFill[1], _progressSpriteFill[2]);
            _progressFill.FillAmount = 0f;

            _coinRewardContainer.SetActive(false);
            _percentageContainer.SetActive(false);
            _collectContainer.SetActive(false);
            _collected.SetActive(false);

            _currentMissionObjectiveState = CashmanMissionObjectiveState.LOCKED;
        }

        private void OnObjectiveChanged(IObjective objective) {
            InitView();
            // Each objective change binds the objective events again, replacing earlier handlers.
            // Presenter events are bound only once.
            BindToObjectiveEvents();
            if(!_boundToPresenter) {
                _boundToPresenter = true;
                BindToPresenter();
            }
        }

        /// <summary>
        /// Sets initial values.
        /// </summary>
        private void InitView() {
            // The icon loads asynchronously, so it may appear after the rest of the view is
            // filled.
            LoadObjectiveTypeSprite();

            _objectiveText.text = Presenter.Objective.Value.Description;

            //Progress
            OnObjectiveUpdated();
            //Rewards
            if(Presenter.HasRewardsTypeCoin) {
                _coinRewardText.text = Presenter.CoinRewardTextValue;
                _coinRewardContainer.SetActive(true);
            }

            // An objective that is already complete with rewards waiting goes through the same
            // handler as a live unlock; the rewards argument is ignored, so null is passed.
            if(Presenter.Objective.Value.IsCompleted && Presenter.HasRewardsUncollected) {
                OnObjectiveRewardsUnlocked(null);
            }
           
            // Runs even when the unlock branch above has already refreshed the state; the result
            // is the same.
            ViewRefreshStatus();
        }

        private void LoadObjectiveTypeSprite() {
            // An empty or missing path skips the load and blanks the icon at once.
            if(!string.IsNullOrEmpty(ObjectiveTypeSpritePath)) {
                AssetModel.LoadAsset<Sprite>(ObjectiveTypeSpritePath)
                               .Then(OnLoadSpriteSuccess)
                               .Fail(OnLoadSpriteFail);
            } else {
                SetObjectiveTypeSpriteBlank("objective type spritePath was null or empty");
            }
        }

        /// <summary>
        /// A load that succeeds with a null sprite is treated as a missing asset.
        /// </summary>
        private void OnLoadSpriteSuccess(Sprite sprite) {
            if(sprite != null) {
                _objectiveTypeSprite.overrideSprite = sprite;
                return;
            }
            SetObjectiveTypeSpriteBlank($"objective type spritePath:{ObjectiveTypeSpritePath} was not found");
        }

        private void OnLoadSpriteFail(Exception ex) {
            SetObjectiveTypeSpriteBlank(ex.Message);
        }

        private void SetObjectiveTypeSpriteBlank(string errorMessage) {
            // A fully transparent 2x2 texture with a 1x1 rect and centred pivot, so the Image
            // draws nothing.
            _objectiveTypeSprite.overrideSprite = Sprite.Create(UnityExtensions.CreateTextureWithColor(2, 2, Color.clear), new Rect(0.0f, 0.0f, 1.0f, 1.0f), new Vector2(0.5f, 0.5f));
            Log.Warn(this, errorMessage);
        }

        /// <summary>
        /// Completed with rewards waiting gives COLLECT, completed with none gives TICKED, not
        /// completed and locked gives LOCKED, and otherwise ACTIVE.
        /// </summary>
        private void ViewRefreshStatus() {
            if(Presenter.Objective.Value.IsCompleted) {
                _currentMissionObjectiveState = Presenter.HasRewardsUncollected ? CashmanMissionObjectiveState.COLLECT : CashmanMissionObjectiveState.TICKED;
            } else {
                _currentMissionObjectiveState = Presenter.IsLocked.Value ? CashmanMissionObjectiveState.LOCKED : CashmanMissionObjectiveState.ACTIVE;
            }
            EvaluateObjectiveState();
        }

        private void EvaluateObjectiveState() {
            switch(_currentMissionObjectiveState) {
                case CashmanMissionObjectiveState.LOCKED:
                    SetLockedState();
                    break;
                case CashmanMissionObjectiveState.ACTIVE:
                    SetActiveState();
                    break;
                case CashmanMissionObjectiveState.COLLECT:
                    SetCollectState();
                    break;
                case CashmanMissionObjectiveState.TICKED:
                    SetTicketState();
                    break;
                default:
                    // Only a value outside the four handled states reaches here.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void SetLockedState() {
            LockedState.Apply();
        }

        private void SetActiveState() {
            ActiveState.Apply();
        }

        private void SetCollectState() {
            CollectedState.Apply();
        }

        private void SetTicketState() {
            TickedState.Apply();
        }
        
        private void OnObjectiveUpdated() {
            // The complete sprites replace the fill sprites once progress is about 1; nothing here
            // switches back to the fill sprites.
            _progressFill.FillAmount = Presenter.Objective.Value.AverageProgressExtension();
            if(Mathf.Approximately(_progressFill.FillAmount, 1f)) {
                _progressFill.ReplaceSprites(_progressSpriteComplete[0], _progressSpriteComplete[1], _progressSpriteComplete[2]);
            }

            _percentageText.text = ObjectiveProgressText(_progressFill.FillAmount);
        }

        private string ObjectiveProgressText(float progress) {
            return String.Format(progressTextTemplate, Mathf.RoundToInt(progress*100f));
        }

        #region Event Handlers

        /// <summary>
        /// The rewards argument is not used; unlocking enables the button and recomputes the state,
        /// which becomes COLLECT while rewards are still uncollected.
        /// </summary>
        private void OnObjectiveRewardsUnlocked(IEnumerable<IReward> rewards) {
            OnViewInteractableChange(true);
            ViewRefreshStatus();
        }

        /// <summary>
        /// The state is refreshed first, then the button is disabled for the rest of the
        /// collection.
        /// </summary>
        private void OnRewardsCollectStarted() {
            ViewRefreshStatus();
            OnViewInteractableChange(false);
        }

        /// <summary>
        /// With coin rewards, RewardCollectionComplete is chained after the coin animation through
        /// Finally; with none, it is reported at once.
        /// </summary>
        private void OnRewardsReadyForAnimating() {
            ViewRefreshStatus();
            if(Presenter.HasRewardsTypeCoin) {
                Presenter.DoRewardAnimation(RewardType.Coins).Finally(Presenter.RewardCollectionComplete);
            } else {
                Presenter.RewardCollectionComplete();
            }
        }

        /// <summary>
        /// A failure only re-enables interaction; the display state is left as it was.
        /// </summary>
        private void OnRewardsCollectFailed() {
            OnViewInteractableChange(true);
        }

        /// <summary>
        /// Recomputes the state, for example to TICKED once no rewards remain; interactivity is not
        /// restored here.
        /// </summary>
        private void OnRewardsCollectCompleted() {
            ViewRefreshStatus();
        }

        /// <summary>
        /// Only forwards the request; the button is disabled when the presenter raises
        /// RewardsCollectStarted.
        /// </summary>
        private void OnButtonCollectRewardsClick() {
            Presenter.RewardsCollect();
        }

        #endregion

        #endregion

        #endregion
    }
}
