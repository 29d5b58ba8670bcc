/*
 * Runs the trade popup from setup to exit. When the presenter raises ReadyForView, the view fills
 * in its text and the fill target, starts creating one marker per box tier, and either shows coin
 * FX or loads a box prefab; once every marker and the reward visual exist, it plays the enter
 * animations. Four completion flags (machine enter, reward enter, bar fill, marker highlights)
 * must all be set before the tutorial check runs and input is enabled. A trade click locks the UI,
 * plays the trade animation and calls the presenter, whose callback tweens the balance down, plays
 * the exit animations and navigates to the result. While the trade timer runs, it drives the body
 * text and button state.
 */
using DG.Tweening;
using SelneTia.JalraTo.Audio;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Boxes;
using SelneTia.JalraTo.Mvp.Views.Collectables.Animations;
using SelneTia.JalraTo.Mvp.Views.Collectables.Boxes;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.Framework.Utilities;
using System;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    /// <summary>
    /// Both components are read from this GameObject: the presenter through the base class and the
    /// event system through the lazy AnimationEventSystem getter.
    /// </summary>
    [RequireComponent(typeof(TradePopupPresenter), typeof(TradeAnimationEventSystem))]
    public class TradePopupView : AbstractCollectablesPopupView<TradePopupPresenter>
    {
        [SerializeField] private CashmanButton _tradeButton;
        [SerializeField] private UIAnimateMaterialBlink _buttonHighlightFx;
        [SerializeField] private TextMeshProUGUI _tradeButtonText;
        [SerializeField] private TextMeshProUGUI _tradeGuiBodyHeader;
        [SerializeField] private TextMeshProUGUI _tradeGuiBodyReward;
        [SerializeField] private Image _fillImage;
        [SerializeField] private TextMeshProUGUI _tradeBalanceText;
        [SerializeField] private Transform _boxParentTransform;
        [SerializeField] private RectTransform _markerContainer;

        /// <summary>
        /// The handler removes itself on its first run, so later checks that still pass cannot
        /// restart the enter animation.
        /// </summary>
        private event Action _viewInitializationComplete;

        [SerializeField] private float _tweenDownBalanceDuration = 2f;
        [SerializeField] private float _fillBarDuration = 3f;
        /// <summary>
        /// After each qualifying marker the wait is divided by this value, so the highlights speed
        /// up.
        /// </summary>
        [SerializeField] private float _qualifyingMarkerIntervalAcceleration = 3f;

        [Header("FX")]
        [SerializeField] private GameObject _coinFXObject;
        [SerializeField] private GameObject _boxFXObject;
        [SerializeField] private FXTranslation _starTranslationFx;

        [SerializeField] private float _delayBeforeQualifyingMarkerAnimation;
        [SerializeField] private float _qualifyingMarkerInitialAnimationInterval;
        [SerializeField, SoundPath] private string _onBarFillStartSound;
        protected override bool AreButtonsViewStateControlled => false;

        /// <summary>
        /// This is only one input to IsTradeButtonActive, which also needs AreButtonsInteractable
        /// and the presenter's IsUserAbleToTrade.
        /// </summary>
        private bool _tradeButtonInteractable;

        private TradeBoxMarkerView[] _markers;
        private int _markersCreated = 0;
        private GameObject _boxGameObject;
        private CollectablesBoxesFactory BoxesFactory => Presenter.BoxesFactory;
        /// <summary>
        /// The count reaches BoxTierCount only after every asynchronous marker creation has
        /// resolved.
        /// </summary>
        private bool AreAllMarkersCreated => _markersCreated == Presenter.BoxTierCount;
        /// <summary>
        /// Coin trades have no box object, so for them the reward visual counts as ready at once.
        /// </summary>
        private bool IsRewardFxReady => _boxGameObject != null || Presenter.IsTradingForCoins;
        private bool IsViewConfigurationComplete => AreAllMarkersCreated && IsRewardFxReady;

        private TradeAnimationEventSystem _animationEventSystem;

        private TradeAnimationEventSystem AnimationEventSystem
        {
            get
            {
                // Fetched once and cached; RequireComponent makes sure the component is present.
                return _animationEventSystem != null ? _animationEventSystem : _animationEventSystem = GetComponent<TradeAnimationEventSystem>();
            }
        }

        private TradeAnimationTrigger TradeRewardEnterTrigger =>
            Presenter.IsTradingForCoins ? TradeAnimationTrigger.CoinsEnter : TradeAnimationTrigger.BoxEnter;

        private TradeAnimationTrigger TradeAnimationTrigger =>
            Presenter.IsTradingForCoins ? TradeAnimationTrigger.TradeCoins : TradeAnimationTrigger.TradeBox;

        private TradeAnimationTrigger TradeAnimationExitTrigger =>
            Presenter.IsTradingForCoins ? TradeAnimationTrigger.CoinsExit : TradeAnimationTrigger.BoxExit;

        private float _fillAmountTarget;

        private bool _isViewReadyForUser;
        private bool AreButtonsInteractable => UiEnabledAndStateActive.Value && _isViewReadyForUser && Presenter.IsTutorialComplete;

        private bool IsTradeButtonActive => _tradeButtonInteractable && AreButtonsInteractable && Presenter.IsUserAbleToTrade;

        /// <summary>
        /// This holds the balance currently shown. SetBalanceText writes it on every tween step, so
        /// the balance tween's getter always starts from the last displayed value.
        /// </summary>
        private long _duplicateTextTweenValueStart;
        private bool _tweenBalanceOnTradeComplete;

        /// <summary>
        /// Once the trade timer completes, the header switches to the expired-time text.
        /// </summary>
        private TranslationKeys TradeGUIBodyHeaderKey => Presenter.IsTradeTimerComplete.Value ? TranslationKeys.COLLECTABLES_TRADE_SCREEN_HEADER_TIME_EXPIRED : TranslationKeys.COLLECTABLES_TRADE_SCREEN_HEADER;

        protected override void Awake()
        {
            base.Awake();
            // Runs before Subscribe, so the trade button is already disabled and the init handler
            // attached before ReadyForView can reach ConfigureView.
            InitializeView();
            Subscribe();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Unsubscribe();
        }

        private void InitializeView()
        {
            _viewInitializationComplete += OnViewInitializationComplete;
            SetTradeButtonInteractable(false);
            _tradeButton.SetAudioModel(CashmanAudioModel);
        }

        private void OnReadyForView()
        {
            // One-shot: the handler detaches before configuring, so the view is set up only once.
            Presenter.ReadyForView -= OnReadyForView;
            ConfigureView();
        }

        private void ConfigureView()
        {
            // Animator weights are set for the reward type before StartViewEnterAnimation fires
            // any trigger.
            AnimationEventSystem.SetWeightsForRewardType(Presenter.IsTradingForCoins);

            RepaintGuiText();
            // Must run before the enter animation, whose fill tween targets _fillAmountTarget.
            CalculateInitialFill();
            // Marker and box creation are asynchronous; their callbacks re-run
            // EvaluateViewInitializeComplete.
            ConfigureTradeOptions();
            ConfigureTradeMachine();
            ConfigureTradeTimer();
            // Coin trades have no box load to re-trigger the check, so it runs here in case every
            // marker is already cached.
            if (Presenter.IsTradingForCoins)
            {
                EvaluateViewInitializeComplete();
            }
        }

        private void EvaluateViewInitializeComplete()
        {
            if (IsViewConfigurationComplete)
            {
                _viewInitializationComplete.Call();
            }
        }

        private void OnViewInitializationComplete()
        {
            _viewInitializationComplete -= OnViewInitializationComplete;
            StartViewEnterAnimation();
        }

        private void ConfigureTradeTimer()
        {
            // If the timer has already finished, RepaintGuiText has already written the reward
            // text, and the trade button waits for EnableViewForUser.
            if (!Presenter.IsTradeTimerComplete.Value)
            {
                SubscribeToTradeTimer();
            }
        }

        private void OnTradeTimerComplete(bool isComplete)
        {
            // Called at once on subscription and on each change; only the transition to complete
            // acts.
            if (isComplete)
            {
                UnsubscribeFromTradeTimer();
                // The repaint switches the header to the expired key and replaces the countdown
                // with the reward text.
                UpdateUIOnTradeReady();
            }
        }

        private void UnsubscribeFromTradeTimer()
        {
            Presenter.CollectablesTradeTimer.RemoveSubscriber(this);
            Presenter.CollectablesTradeTimer.DisplayTimer.OnChange -= UpdateBodyTextWithTimer;
            Presenter.IsTradeTimerComplete.OnChange -= OnTradeTimerComplete;
        }

        private void SubscribeToTradeTimer()
        {
            Presenter.CollectablesTradeTimer.AddSubscriber(this);
            // AddListenerAndCallIt fires immediately, so the countdown shows without waiting for
            // the first change.
            Presenter.CollectablesTradeTimer.DisplayTimer.AddListenerAndCallIt(UpdateBodyTextWithTimer);
            Presenter.IsTradeTimerComplete.AddListenerAndCallIt(OnTradeTimerComplete);
        }

        private void UpdateUIOnTradeReady()
        {
            RepaintGuiText();
            // This sets one flag only; the button still needs the view to be ready, the tutorial
            // to be complete and the user to be able to trade.
            SetTradeButtonInteractable(true);
        }

        private void UpdateBodyTextWithTimer(string formattedTime)
        {
            _tradeGuiBodyReward.text = formattedTime;
        }

        private void SetTradeButtonInteractable(bool active)
        {
            _tradeButtonInteractable = active;
            UpdateTradeButtonState();
        }

        protected override void UpdateButtonsState()
        {
            // Both buttons depend on base-class UI state, the ready flag and tutorial completion;
            // the trade button has further conditions in UpdateTradeButtonState.
            BackButton.interactable = AreButtonsInteractable;
            UpdateTradeButtonState();
        }

        private void UpdateTradeButtonState()
        {
            _tradeButton.interactable = IsTradeButtonActive;
            // The highlight blinks exactly when the trade button can be pressed.
            _buttonHighlightFx.IsPlaying = IsTradeButtonActive;
        }

        private void Subscribe()
        {
            Presenter.ReadyForView += OnReadyForView;
            _tradeButton.onClick.AddListener(OnTradeButtonClicked);
        }

        private void Unsubscribe()
        {
            Presenter.ReadyForView -= OnReadyForView;
            // RemoveAllListeners also removes any listener added outside this class.
            _tradeButton.onClick.RemoveAllListeners();
            UnsubscribeFromTradeTimer();
        }

        private void OnTradeButtonClicked()
        {
            // Clearing the flag first makes the UpdateButtonsState call disable the trade button
            // even though the other conditions still hold, which blocks a second click.
            _tradeButtonInteractable = false;
            DisableUI();
            UpdateButtonsState();
            StartTradeAnimation();
            // The sequence continues in OnTradeApiCallCompleted, which the presenter is given as
            // its completion callback.
            Presenter.UserSelectedTrade(OnTradeApiCallCompleted);
        }

        private void StartViewEnterAnimation()
        {
            // Each of the two enter animations reports completion through its own callback, which
            // sets one of the four gating flags.
            AnimationEventSystem.SetAnimationTriggerAndEventCallback(TradeAnimationTrigger.TradeEnter, OnTradeEnterComplete);
            AnimationEventSystem.SetAnimationTriggerAndEventCallback(TradeRewardEnterTrigger, OnRewardEnterComplete);

            // The bar restarts from empty and tweens up to the target over _fillBarDuration.
            SetFillAmount(0);
            _duplicateTextTweenValueStart = Presenter.DuplicateBalance;

            DOTween.To(() => _fillImage.fillAmount, SetFillAmount, _fillAmountTarget, _fillBarDuration)
                .OnComplete(OnBarFillComplete);

            // The scheduler's completion callback sets the marker-highlight flag once the
            // coroutine ends, including after an early break.
            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(AnimateQualifiedMarkers(), CoroutineScheduler.CoroutineGroupType.DefaultGroup, null, OnQualifyingMarkerHighlightComplete);
        }

        private IEnumerator AnimateQualifiedMarkers()
        {
            yield return new WaitForSeconds(_delayBeforeQualifyingMarkerAnimation);
            var interval = _qualifyingMarkerInitialAnimationInterval;
            PlayClip(_onBarFillStartSound);

            foreach (var marker in _markers)
            {
                if (marker.TradePrice <= Presenter.DuplicateBalance)
                {
                    // Only the marker priced at the current target is highlighted as the
                    // qualifying one; cheaper markers get the plain qualify effect.
                    var isQualifyingMarker = marker.TradePrice == Presenter.CurrentTargetTradePrice;
                    marker.PlayQualifyFx(true, isQualifyingMarker);
                    yield return new WaitForSeconds(interval);
                    // With an initial interval of 0.6 and an acceleration of 3, the waits are 0.6,
                    // 0.2 and about 0.067 seconds.
                    interval /= _qualifyingMarkerIntervalAcceleration;
                }
                else
                {
                    // exit loop since all future markers do not qualify.
                    break;
                }
            }
        }

        private void StartTradeAnimation()
        {
            // No callback is passed here; the flow resumes from the presenter's trade callback.
            AnimationEventSystem.SetAnimationTriggerAndEventCallback(TradeAnimationTrigger);
        }

        private void StartExitAnimation()
        {
            AnimationEventSystem.SetAnimationTriggerAndEventCallback(TradeAnimationExitTrigger, OnTradeMachineExitAnimationComplete);
        }

        private void OnTradeMachineExitAnimationComplete()
        {
            // A box object exists only for box trades, and it is removed before the fade.
            if (_boxGameObject != null)
            {
                Destroy(_boxGameObject);
            }

            // After the fade, OnTradeFadeComplete asks the presenter to show the trade result.
            AnimationEventSystem.SetAnimationTriggerAndEventCallback(TradeAnimationTrigger.TradeExit, OnTradeFadeComplete);
        }

        private void OnTradeFadeComplete()
        {
            Presenter.NavigateToTradeResult();
        }

        private IPromise AnimateDuplicateBalance()
        {
            var promise = new Promise();

            // The tween runs from the balance currently shown down to the post-trade balance, and
            // each step goes through SetBalanceText.
            var tween = DOTween.To(() => _duplicateTextTweenValueStart, SetBalanceText, Presenter.DuplicateBalanceAfterTrade, _tweenDownBalanceDuration);
            tween.OnComplete(promise.Dispatch);

            // With worldPositionStays true, the star FX keeps its on-screen position when moved
            // under this view.
            _starTranslationFx.transform.SetParent(transform, true);
            _starTranslationFx.PlayTranslationAnimation();

            // The promise resolves when the balance tween ends; it does not wait for the star
            // animation.
            return promise;
        }

        private void SetBalanceText(long value)
        {
            _duplicateTextTweenValueStart = value;
            _tradeBalanceText.text = value.ToString();
        }

        private void OnBarFillComplete()
        {
            _barFillComplete = true;
            EvaluateTradeMachineEnterAnimationsComplete();
        }

        private void OnRewardEnterComplete()
        {
            _rewardEnterComplete = true;
            EvaluateTradeMachineEnterAnimationsComplete();
        }

        private void OnTradeEnterComplete()
        {
            _tradeMachineEnterComplete = true;
            EvaluateTradeMachineEnterAnimationsComplete();
        }

        private void OnQualifyingMarkerHighlightComplete()
        {
            _qualifyingMarkerHighlightComplete = true;
            EvaluateTradeMachineEnterAnimationsComplete();
        }

        private bool _tradeMachineEnterComplete;
        private bool _rewardEnterComplete;
        private bool _barFillComplete;
        private bool _qualifyingMarkerHighlightComplete;

        private void EvaluateTradeMachineEnterAnimationsComplete()
        {
            // The four callbacks can arrive in any order; whichever comes last sets the final flag
            // and passes this check.
            if (_tradeMachineEnterComplete && _rewardEnterComplete && _barFillComplete && _qualifyingMarkerHighlightComplete)
            {
                OnViewReadyForUser();
            }
        }

        private void OnViewReadyForUser()
        {
            // Input stays locked until the tutorial promise, if any, resolves.
            Presenter.ShowTutorialIfRequired().Then(EnableViewForUser);
        }

        private void EnableViewForUser()
        {
            _isViewReadyForUser = true;
            // Set from the presenter's current state, so a user who cannot trade still sees a
            // disabled trade button.
            _tradeButtonInteractable = Presenter.IsUserAbleToTrade;
            UpdateButtonsState();
        }

        private void OnTradeApiCallCompleted()
        {
            // The exit animation waits until the balance has finished counting down.
            AnimateDuplicateBalance().Then(StartExitAnimation);
        }

        private void ConfigureTradeMachine()
        {
            // Exactly one reward FX object is active for each reward type.
            _coinFXObject.SetActive(Presenter.IsTradingForCoins);
            _boxFXObject.SetActive(!Presenter.IsTradingForCoins);

            if (!Presenter.IsTradingForCoins)
            {
                AddBoxToTradeMachine();
            }
        }

        private void AddBoxToTradeMachine()
        {
            // Failure goes to the presenter's generic error report; on success
            // InstantiateBoxPrefab re-checks initialization.
            BoxesFactory.GetBoxPrefab(Presenter.Album, Presenter.CurrentTargetBoxTier.Id, false, true)
                .Then(InstantiateBoxPrefab)
                .Fail(Presenter.ReportGenericCollectablesError);
        }

        private void InstantiateBoxPrefab(GameObject prefab)
        {
            // Stored so IsRewardFxReady passes and the exit sequence can destroy it.
            _boxGameObject = Instantiator.Instantiate(prefab, _boxParentTransform, false);
            EvaluateViewInitializeComplete();
        }

        private void RepaintGuiText()
        {
            // The balance shown at setup comes from the album, while the later balance tween uses
            // the presenter's balance values.
            var balance = Presenter.Album.DuplicatesBalance;
            SetBalanceText(balance);

            _tradeButtonText.text = Translate(TranslationKeys.COLLECTABLES_TRADE_SCREEN_CTA_BUTTON,
                Presenter.CurrentTargetTradePrice.ToString());
            _tradeGuiBodyHeader.text = Translate(TradeGUIBodyHeaderKey);

            // Until the timer completes, the body reward text belongs to the timer listener and is
            // left alone here.
            if (Presenter.IsTradeTimerComplete.Value)
            {
                if (Presenter.IsTradingForCoins)
                {
                    // For coin trades the reward text shows the multiplier of the current target
                    // tier.
                    _tradeGuiBodyReward.text = Translate(TranslationKeys.COLLECTABLES_TRADE_GOLD_COINS,
                        Presenter.CurrentTargetBoxTier.Multiplier.Value.ToString());
                }
                else
                {
                    _tradeGuiBodyReward.text = Translate(TranslationKeys.COLLECTABLES_TRADE_FOR_BOX_FORMAT, Presenter.CurrentTargetBoxTier.Name.ToUpper());
                }
            }
        }

        private void ConfigureTradeOptions()
        {
            // The array is sized up front so markers that finish out of order still land at their
            // tier's index.
            _markers = new TradeBoxMarkerView[Presenter.BoxTierCount];
            var index = 0;
            foreach (var boxTier in Presenter.BoxTiers)
            {
                // Copied into locals so each callback captures its own index instead of the shared
                // counter.
                var tradeMarkerIndex = index++;
                var tierId = boxTier.Id;
                CreateTradeMarker(boxTier)
                    .Then(marker =>
                        {
                            CacheTradeMarker(marker, tradeMarkerIndex, tierId);
                        })
                    .Fail(Presenter.ReportGenericCollectablesError);
            }
        }

        private void CacheTradeMarker(GameObject marker, int index, int tierId)
        {
            _markers[index] = marker.GetComponent<TradeBoxMarkerView>();
            _markersCreated++;

            // Sibling order is fixed only after the last marker arrives, because creation
            // completes in no set order.
            if (_markersCreated == Presenter.BoxTierCount)
            {
                var markerIndex = Presenter.BoxTierCount;
                // Reverse walks from last to first while the counter counts down, so with 3
                // markers, markers[2] gets sibling 2, markers[1] gets 1 and markers[0] gets 0,
                // matching array order.
                _markers.Reverse().ForEach(m => m.transform.SetSiblingIndex(--markerIndex));
            }
            EvaluateViewInitializeComplete();
        }

        private IPromise<GameObject> CreateTradeMarker(IBoxTier boxTier)
        {
            // Each marker gets its qualification state, trade price and reward type at creation.
            return BoxesFactory.CreateBoxTradeMarker(Presenter.Album, boxTier.Id, _markerContainer,
                Presenter.DoesUserQualify(boxTier), boxTier.TradePrice.Value, Presenter.IsTradingForCoins);
        }

        private void CalculateInitialFill()
        {
            // The fill target is placed by the target tier's index plus the progress toward the
            // next tier, before the trade.
            _fillAmountTarget = CalculateFillAmount(Presenter.CurrentTargetBoxTierIndex, Presenter.ProgressToNextTierBeforeTrade);
        }

        private void SetFillAmount(float fillAmount)
        {
            // Tween values outside 0 to 1 are clamped before they are shown.
            _fillImage.fillAmount = Mathf.Clamp01(fillAmount);
        }

        private float CalculateFillAmount(int boxTierIndex, float progressToNextTier)
        {
            var boxTierFillSize = 1f / Presenter.BoxTierCount;
            var fillOffset = 0.5f * boxTierFillSize;
            // Each tier covers 1/N of the bar, and the half-slot offset puts tier i at (i+0.5)/N.
            // With 4 tiers, index 1 and progress 0.5: 0.125 + 1.5 × 0.25 = 0.5.
            var calculatedFillAmount = fillOffset + (boxTierIndex + progressToNextTier) * boxTierFillSize;
            var clampedFillAmount = Mathf.Clamp01(calculatedFillAmount);
            return clampedFillAmount;
        }
    }
}
