/*
 * Shows one collectable set as a page in a scroller, with its title, completion message, coin
 * reward, background and character art, and one item view per item spread across the content
 * containers. The presenter drives it: a change to the item list rebuilds the item views, and once
 * they have loaded OnViewUpdated tells the scroller. When the scroller reports the page stationary
 * on screen, a first-visit sequence may run first (an optional delay, a darkening tween, then the
 * speech bubble, waiting for it to close). After that, or straight away, the reveal plays each
 * pending item's reveal animation in order while the UI is disabled. Button interactability is
 * recomputed from the shared flags after each of these state changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Audio;
using SelneTia.Framework.Audio;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Data.Collectables.Sets;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.Mvp.Views.Collectables.Items;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Views;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.Framework.Promises.Impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Log = SelneTia.CyleBex.Core.Logging.Log;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    /// <summary>
    /// Awake subscribes to Presenter before base.Awake runs, so the presenter must be on the same
    /// GameObject.
    /// </summary>
    [RequireComponent(typeof(SetPresenter))]
    public class SetView : AbstractCollectablesPopupView<SetPresenter>, IScrollerSubView<ISet>, IBasicScrollerSubView
    {
        #region CONSTANTS

        /// <summary>
        /// The speech bubble background is pivoted at bottom-centre and sits 20 units above its
        /// anchor; EnforceTooltipPosition reapplies both each time the tooltip text changes.
        /// </summary>
        private static readonly Vector2 SpeechBubbleButtonLocalPosition = new Vector2(0, 20);
        private static readonly Vector2 SpeechBubbleButtonPivotPosition = new Vector2(0.5f, 0);

        #endregion

        #region Inspector

        /// <summary>
        /// CreateItems fills the content containers in order, this many items each. With 5, items 0
        /// to 4 go into container 0 and items 5 to 9 into container 1, so the container array must
        /// be long enough for the item count.
        /// </summary>
        [SerializeField] private int _itemsPerContainer = 5;
        [SerializeField] private double _delayBeforeReveal = 2; // Delay between when current card enters center of screen and when the collect click happens
        /// <summary>
        /// Used only when the first-visit speech bubble is shown on the initial view.
        /// </summary>
        [SerializeField] private double _delayBeforeInitialSpeechBubble = 1;

        [Header("Top Bar Asset References")]
        [SerializeField] private TextMeshProUGUI _titleText;       
        [SerializeField] private TextMeshProUGUI _rewardMessageText;
        [SerializeField] private TextMeshProUGUI _rewardValueText;
        [SerializeField] private TextMeshProUGUI _completedSetText;
        [SerializeField] private GameObject _uncollectedRewardUIContainer;

        [Header("Main View References")]
        [SerializeField] private RectTransform[] _contentContainers;
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private Image _characterImage;
        
        [Header("Tooltip Asset References")]
        [SerializeField] private RectTransform _speechBubbleContainer;
        [SerializeField] private CanvasGroup _speechBubbleCanvasGroup;
        [SerializeField] private RectTransform _speechBubbleBackgroundRectTransform;
        [SerializeField] private TextMeshProUGUI _tooltipText;
        [SerializeField] private GameObject _tapToContinueObject;
        [SerializeField] private Button _tooltipButton;
        [SerializeField] private Button _closeTooltipButton;
        /// <summary>
        /// Serialized, but InitSpeechBubble resets it to false during Awake and each time the view
        /// is hidden.
        /// </summary>
        [SerializeField] private bool _isSpeechBubbleVisible;
        
        [Header("Tooltip Darken Overlay")]
        [SerializeField] private Image _characterDarkenOverlay;
        [SerializeField] private Color _darkenOverlayTweenStartColor;
        [SerializeField] private Color _darkenOverlayTweenEndColor;
        [SerializeField] private AnimationCurve _fadeAnimationCurve;
        [SerializeField] private float _darkenTweenDuration = .25f;

        #endregion

        #region Fields

        /// <summary>
        /// Filled by CreateItems; ResetView destroys these views and empties the list.
        /// </summary>
        private readonly List<ItemView> _views = new List<ItemView>();
        
        /// <summary>
        /// Set by StartReveal, and cleared by ResetView and OnDestroy.
        /// </summary>
        private PromiseChain _revealItemsPromiseChain;

        //set sent in for this visual object
        private ISet _set;
        private object _onDarkenFadeComplete;
        /// <summary>
        /// A deferred Where query over _views, so it is evaluated each time it is enumerated. It is
        /// null from ResetView until CreateItems finishes.
        /// </summary>
        private IEnumerable<ItemView> _itemViewsToReveal;
        private RectTransform _rectTransform;
        private LayoutElement _layoutElement;
        private CanvasGroup _canvasGroup;
        /// <summary>
        /// Set while the scroller holds the page still on screen, and cleared as soon as the page
        /// starts leaving.
        /// </summary>
        private bool _isStationaryOnScreen;
        private bool _isRevealingItems;
        private bool _isVisible;
        private int _characterBackgroundSiblingIndex;
        private int _characterForegroundSiblingIndex;
        private Transform _characterContainerRectTransform;
        /// <summary>
        /// Non-null only while the darkening tween runs. Tooltip buttons stay non-interactable for
        /// that time.
        /// </summary>
        private ColorTweener _overlayTweener;

        #endregion

        #region Properties
        
        private ISetAssetCollection SetAssetCollection => Presenter.SetAssetCollection;

        protected override bool AreButtonsViewStateControlled => false;
        public bool IsSpeechBubbleVisible => _isSpeechBubbleVisible;

        /// <summary>
        /// The character and close buttons respond only when the page is visible and still, not
        /// revealing, not tweening, and in state.
        /// </summary>
        private bool AreTooltipButtonsInteractable => _isVisible
                                                      && _isStationaryOnScreen
                                                      && IsInState
                                                      && !_isRevealingItems
                                                      && _overlayTweener == null;

        /// <summary>
        /// Back stays disabled while a first-visit speech bubble is still owed.
        /// </summary>
        private bool AreStateMachineNavigationButtonsInteractable => _isVisible && !Presenter.IsFirstVisitSpeechBubbleRequired && UiEnabledAndStateActive.Value;

        #endregion

        #region Unity Events

        /// <summary>
        /// Subscribing first matters because AddListenerAndCallIt invokes the handlers immediately
        /// with the presenter's current values.
        /// </summary>
        protected override void Awake()
        {
            SubscribeToPresenter();
            InitView();
            base.Awake();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnsubscribeFromPresenter();
            
            // The chain is aborted and disposed only when it still can be aborted; the reference
            // is dropped in either case.
            if (_revealItemsPromiseChain != null)
            {
                if (_revealItemsPromiseChain.CanBeAborted)
                {
                    _revealItemsPromiseChain.Abort();
                    _revealItemsPromiseChain.Dispose();
                }
                _revealItemsPromiseChain = null;
            }
        }

        #endregion

        #region Init View

        private void InitView()
        {
            InitSpeechBubble();
            _completedSetText.text = Translate(Localization.TranslationKeys.COLLECTABLES_SET_TOP_BAR_COMPLETE);
            _characterContainerRectTransform = _characterImage.transform.parent;
            _characterBackgroundSiblingIndex = _characterContainerRectTransform.GetSiblingIndex();
            // One below the speech bubble, so a foregrounded character draws above earlier
            // siblings but still behind the bubble.
            _characterForegroundSiblingIndex = _speechBubbleContainer.GetSiblingIndex() - 1; // Speech bubble index - 1 to draw character behind

            SetCharacterForegrounded(false);
        }

        private void InitSpeechBubble()
        {
            _isSpeechBubbleVisible = false;
            UpdateSpeechBubbleState(false);
        }

        #endregion

        #region Presenter Subscription

        private void SubscribeToPresenter()
        {
            Presenter.Items.AddListenerAndCallIt(OnItems);
            Presenter.IsSetCompleteAndRewardsCollected.AddListenerAndCallIt(UpdateTopBarRewardState);
            Presenter.ReceivedExistingPayload += OnReceivedExistingPayload;
            Presenter.LoadedWithoutPayload += OnLoadedWithoutPayload;
            
            _closeTooltipButton.onClick.AddListener(OnCloseTooltipClicked);
            _tooltipButton.onClick.AddListener(OnCharacterClicked);
        }

        private void UnsubscribeFromPresenter()
        {
            // Mirrors SubscribeToPresenter so no handler outlives the view.
            Presenter.Items.OnChange -= OnItems;
            Presenter.IsSetCompleteAndRewardsCollected.OnChange -= UpdateTopBarRewardState;
            Presenter.ReceivedExistingPayload -= OnReceivedExistingPayload;
            Presenter.LoadedWithoutPayload -= OnLoadedWithoutPayload;
            
            _closeTooltipButton.onClick.RemoveListener(OnCloseTooltipClicked);
            _tooltipButton.onClick.RemoveListener(OnCharacterClicked);
        }

        /// <summary>
        /// A collected reward shows the "complete" text and hides the uncollected reward block;
        /// otherwise the reverse.
        /// </summary>
        private void UpdateTopBarRewardState(bool isCollected)
        {
            _completedSetText.enabled = isCollected;
            _uncollectedRewardUIContainer.SetActive(!isCollected);
        }

        /// <summary>
        /// Nothing is built until the presenter holds a set payload, and a null item list is
        /// ignored. Otherwise the old item views are torn down and rebuilt. Success raises
        /// OnViewUpdated, and failure is logged and reported to the presenter.
        /// </summary>
        private void OnItems(IEnumerable<IItem> items)
        {
            if (!Presenter.HasSetPayload)
            {
                return;
            }
                       
            if (items != null)
            {
                ResetView();
                ConfigureView(items).Then(OnViewLoaded).Fail(OnLoadAssetsFailed);
            }
        }

        /// <summary>
        /// A payload that already exists reports the view as updated without rebuilding the items.
        /// </summary>
        private void OnReceivedExistingPayload()
        {
            OnViewLoaded();
        }

        /// <summary>
        /// With no payload, the scroller is told that loading this page was aborted.
        /// </summary>
        private void OnLoadedWithoutPayload()
        {
            OnLoadingViewAborted.Call(this);
        }

        private void OnViewLoaded()
        {
            OnViewUpdated.Call(this);
        }

        #endregion

        #region View Logic

        private void ResetView()
        {
            _itemViewsToReveal = null;
            // A reveal already running is aborted so it stops playing on views that are about to
            // be destroyed. OnRevealsCompletedFinally guards against the destroyed view.
            if (_revealItemsPromiseChain != null && _revealItemsPromiseChain.CanBeAborted)
            {
                _revealItemsPromiseChain.Abort();
                _revealItemsPromiseChain.Dispose();
            }
            _revealItemsPromiseChain = null;
            _isRevealingItems = false;

            // Destroy takes effect later in the frame, so the list is cleared explicitly to keep
            // stale views out of later loops.
            foreach (ItemView itemView in _views)
            {
                Destroy(itemView.gameObject);
            }

            _views.Clear();
        }

        /// <summary>
        /// Logs only the exception type and message, then hands the failure to the presenter.
        /// </summary>
        private void OnLoadAssetsFailed(Exception exception)
        {
            Log.Warn(this, "Failed to load assets for view. Exception: {0} > message: {1}", exception.GetType(), exception.Message);
            Presenter.ReportLoadingAssetsFailed();
        }

        /// <summary>
        /// The base class sets the general button state; the Back button is then driven by
        /// interactability rather than visibility.
        /// </summary>
        protected override void UpdateButtonsState()
        {
            base.UpdateButtonsState();
            BackButton.interactable = AreStateMachineNavigationButtonsInteractable; // Override to change visibility to interactable
            RefreshCharacterButtonState();
        }

        private void RefreshCharacterButtonState()
        {
            _tooltipButton.interactable = AreTooltipButtonsInteractable;
            _closeTooltipButton.interactable = AreTooltipButtonsInteractable;
        }

        /// <summary>
        /// Texts and sprites are set synchronously. The returned promise resolves or fails with
        /// CreateItems, so it completes only after every item view is parented.
        /// </summary>
        private IPromise ConfigureView(IEnumerable<IItem> items)
        {
            Promise outcome = new Promise();
            _titleText.text = Presenter.Set.Name;
            _rewardMessageText.text = Presenter.Set.CompletionMessage;
            SetTooltipText(Presenter.Set.TooltipDescription);
            const string missingRewardPlaceholder = "[NO COIN REWARD]";

            string value = missingRewardPlaceholder;
            // The coin reward is formatted with group separators, for example 12500 becomes
            // "12,500" in an English culture. Without a coin reward the placeholder is shown.
            if (Presenter.Set.Rewards.GetCoinRewardValue(out long rewardValue))
            {
                value = rewardValue.ToString("n0");
            }

            _rewardValueText.text = value;
            _backgroundImage.sprite = SetAssetCollection.Background;
            _characterImage.sprite = SetAssetCollection.Character;

            // This is not awaited, so the layout is applied whenever the configuration promise
            // resolves, independent of the returned outcome.
            ApplyRectTransformDataFromConfiguration();

            CreateItems(items).Then(outcome.Dispatch).Fail(outcome.ReportFail);
            return outcome;
        }

        private void SetTooltipText(string text)
        {
            _tooltipText.text = text;
            EnforceTooltipPosition();
        }

        private void EnforceTooltipPosition()
        {
            _speechBubbleBackgroundRectTransform.pivot = SpeechBubbleButtonPivotPosition;
            _speechBubbleBackgroundRectTransform.anchoredPosition = SpeechBubbleButtonLocalPosition;
        }

        private void ApplyRectTransformDataFromConfiguration()
        {
            // Positions the character image and speech bubble container from the presenter's set
            // view configuration.
            Presenter.GetSetViewConfiguration().Then(configuration =>
            {
                configuration.ApplyRectTransformData(_characterImage.rectTransform, _speechBubbleContainer);
            });
        }

        private IPromise CreateItems(IEnumerable<IItem> items)
        {
            Promise outcome = new Promise();
            int spawnCount = 0;
            int contentContainerIndex = 0;
            // Items the presenter has queued for reveal are passed to the factory as COLLECTED;
            // the others keep their own state.
            IEnumerable<ItemState> itemStates = items
                .Select(item => Presenter.ItemsToReveal.Contains(item.Id) ? ItemState.COLLECTED : item.State);

            Presenter.ItemFactory.Create(items, null, true, itemStates)
                .Then(itemViews =>
                {
                    foreach (ItemView itemView in itemViews)
                    {
                        RectTransform container = _contentContainers[contentContainerIndex];
                        itemView.transform.SetParent(container, false);
                        // The container index is recomputed after each spawn. With 5 per
                        // container, spawnCount 4 gives floor(0.8) = 0 and spawnCount 5 gives
                        // floor(1.0) = 1, so the sixth item lands in container 1.
                        contentContainerIndex = Mathf.FloorToInt(++spawnCount / (float) _itemsPerContainer);
                        _views.Add(itemView);
                    }
                    
                    CacheItemsToReveal();
                    // Forces a layout pass so the parented items have their sizes before the
                    // outcome is dispatched to the scroller.
                    Canvas.ForceUpdateCanvases();
                    outcome.Dispatch();
                })
                .Fail(outcome.ReportFail);

            return outcome;
        }

        private void CacheItemsToReveal()
        {
            // Not materialised here, so StartReveal enumerates the list of views as it stands at
            // that time.
            _itemViewsToReveal = _views.Where(itemView => Presenter.ItemsToReveal.Contains(itemView.Item.Id));
        }

        private IPromise DelayBeforeInitialSpeechBubble()
        {
            return DelayThen(_delayBeforeInitialSpeechBubble);
        }

        /// <summary>
        /// Applies _isSpeechBubbleVisible to alpha, raycast blocking and the tap-to-continue
        /// object. The close sound plays unless playAudio is false, as in InitSpeechBubble. Without
        /// a canvas group nothing changes, though the flag keeps its new value.
        /// </summary>
        private void UpdateSpeechBubbleState(bool playAudio = true)
        {
            if (_speechBubbleCanvasGroup == null)
            {
                return;
            }

            _speechBubbleCanvasGroup.alpha = _isSpeechBubbleVisible ? 1 : 0;
            _speechBubbleCanvasGroup.blocksRaycasts = _isSpeechBubbleVisible;
            _tapToContinueObject.SetActive(_isSpeechBubbleVisible);

            if (playAudio)
            {
                PlayClip("audio/Game Info Message Close", 0f, false, AudioGroups.Sounds, 1f, 0, -1d);
            }
        }
        
        /// <summary>
        /// Resolves the returned promise once the deferred call fires, after the given number of
        /// seconds.
        /// </summary>
        private IPromise DelayThen(double delay)
        {
            Promise outcome = new Promise();
            new SystemDeferredCall(TimeSpan.FromSeconds(delay), outcome.Dispatch, true);
            return outcome;
        }

        private IPromise DelayBeforeReveal()
        {
            return DelayThen(_delayBeforeReveal);
        }

        /// <summary>
        /// With nothing to reveal, the UI is enabled at once. Otherwise the UI is disabled and a
        /// chain runs the reveal delay, then each item's PlayReveal, one after another in list
        /// order.
        /// </summary>
        private void StartReveal()
        {
            if (!_itemViewsToReveal.Any())
            {
                EnableUI();
                UpdateButtonsState();
                return;
            }
            
            _isRevealingItems = true;
            DisableUI();
            UpdateButtonsState();
            _revealItemsPromiseChain = new PromiseChain();
            _revealItemsPromiseChain.Chain(DelayBeforeReveal);

            foreach (ItemView itemView in _itemViewsToReveal)
            {
                _revealItemsPromiseChain.Chain(itemView.PlayReveal);
            }

            _revealItemsPromiseChain.Do();
            // Runs once the chain ends, however it ended.
            _revealItemsPromiseChain.Finally(OnRevealsCompletedFinally);
        }

        private void OnRevealsCompletedFinally()
        {
            // The flag is cleared before the destroyed check. Unity's overloaded equality makes a
            // destroyed view compare equal to null, so callbacks arriving after destruction stop
            // at that check.
            _isRevealingItems = false;

            if (this == null)
            {
                return;
            }
            
            Presenter.OnItemRevealsComplete();

            // When the set reward is ready to collect, the UI is left disabled here.
            if (Presenter.IsSetRewardReadyToCollect)
            {
                return;
            }
            
            EnableUI();
        }

        #endregion

        #region IScrollerSubView

        public ISet Data => _set;
        public event Action<IScrollerSubView<ISet>> OnViewUpdated;
        public RectTransform RectTransform => this.GetCachedComponent(ref _rectTransform);
        public LayoutElement LayoutElement => this.GetCachedComponent(ref _layoutElement);
        public CanvasGroup CanvasGroup => this.GetCachedComponent(ref _canvasGroup);

        /// <summary>
        /// Stores the set, then has the presenter load either the initial payload (for the first
        /// page) or this set's assets.
        /// </summary>
        public void UpdateView(ISet sourceData, bool isInitialSubView)
        {
            _set = sourceData;

            if (isInitialSubView)
            {
                Presenter.LoadInitialPayload();
                return;
            }

            Presenter.LoadSetAssets(sourceData);
        }

        /// <summary>
        /// Hiding also clears the items' new badges, resets the speech bubble silently, and sends
        /// the character back behind the content.
        /// </summary>
        public void SetVisible(bool isVisible)
        {
            _isVisible = isVisible;
            
            if (isVisible)
            {
                CanvasGroup.alpha = 1;
            }
            else
            {
                CanvasGroup.alpha = 0;
                
                foreach (ItemView itemView in _views)
                {
                    itemView.HideNewBadge();
                }
                
                InitSpeechBubble();
                SetCharacterForegrounded(false);
            }

            UpdateButtonsState();
        }

        /// <summary>
        /// Disables the tooltip buttons as soon as the page starts moving away.
        /// </summary>
        public void ReportViewBeganExitingScreen()
        {
            _isStationaryOnScreen = false;
            UpdateButtonsState();
        }

        /// <summary>
        /// A page that still owes its first-visit speech bubble disables the UI and plays the
        /// tooltip sequence, which starts the reveal when the tooltip is closed. Otherwise the
        /// reveal starts immediately.
        /// </summary>
        public void ReportViewOnScreen(bool isInitialView)
        {
            _isStationaryOnScreen = true;
            SetVisible(true);
            
            if (Presenter.IsFirstVisitSpeechBubbleRequired)
            {
                DisableUI();
                UpdateButtonsState();
                HandleFirstSetVisit(isInitialView);
            }
            else
            {
                StartReveal();
            }

            UpdateButtonsState();
        }

        #endregion
        
        #region Speech bubble

        /// <summary>
        /// Only the initial page waits _delayBeforeInitialSpeechBubble seconds before darkening;
        /// pages scrolled into view darken at once.
        /// </summary>
        private void HandleFirstSetVisit(bool isInitialView)
        {
            if (isInitialView)
            {
                DelayBeforeInitialSpeechBubble().Then(StartCharacterOverlayTween);
            }
            else
            {
                StartCharacterOverlayTween();
            }
        }
            
        /// <summary>
        /// The character is foregrounded straight away, while the overlay fades over
        /// _darkenTweenDuration using the animation curve. Completion shows the speech bubble and
        /// clears the tweener.
        /// </summary>
        private void StartCharacterOverlayTween()
        {
            _overlayTweener = new ColorTweener(_darkenOverlayTweenStartColor,
                                               _darkenOverlayTweenEndColor,
                                               () => _characterDarkenOverlay.color,
                                               color => _characterDarkenOverlay.color = color,
                                               _darkenTweenDuration);
            _overlayTweener.SetEase(_fadeAnimationCurve);
            _overlayTweener.OnComplete.Then(OnDarkenFadeComplete);
            SetCharacterForegrounded(true);
            UpdateButtonsState();
        }

        private void OnDarkenFadeComplete()
        {
            SetSpeechBubbleVisible(true);  
            _overlayTweener = null;
            UpdateButtonsState();
        }

        /// <summary>
        /// The overlay is enabled only in the foreground, and the sibling index is written only
        /// when it differs from the current one.
        /// </summary>
        private void SetCharacterForegrounded(bool isForegrounded)
        {
            _characterDarkenOverlay.enabled = isForegrounded;
            int siblingIndex = isForegrounded ? _characterForegroundSiblingIndex : _characterBackgroundSiblingIndex;

            if (_characterContainerRectTransform.GetSiblingIndex() != siblingIndex)
            {
                _characterContainerRectTransform.SetSiblingIndex(siblingIndex);
            }
        }

        private void OnCloseTooltipClicked()
        {
            SetSpeechBubbleVisible(false);
            FinalizeCloseTooltip();
        }

        /// <summary>
        /// Toggles the bubble; the close steps run only when this click hid it.
        /// </summary>
        private void OnCharacterClicked()
        {
            SetSpeechBubbleVisible(!IsSpeechBubbleVisible);
                        
            if (!IsSpeechBubbleVisible)
            {
                FinalizeCloseTooltip();
            }
        }

        /// <summary>
        /// During a first visit, closing the tooltip is registered with the presenter and the item
        /// reveal starts, so the reveal waits for this close.
        /// </summary>
        private void FinalizeCloseTooltip()
        {
            SetCharacterForegrounded(false);

            if (Presenter.IsFirstVisitSpeechBubbleRequired)
            {
                Presenter.RegisterTooltipClosed();
                StartReveal();
            }
        }

        /// <summary>
        /// Acts only on a real change, so the sound plays once for each visibility switch.
        /// </summary>
        public void SetSpeechBubbleVisible(bool isVisible)
        {
            if (_isSpeechBubbleVisible != isVisible)
            {
                _isSpeechBubbleVisible = isVisible;
                UpdateSpeechBubbleState();
            }
        }

        /// <summary>
        /// Passes the payload straight to the presenter.
        /// </summary>
        public void AssignInitialSetViewPayload(ISetViewPayload presenterInitData)
        {
            Presenter.AssignInitialSetViewPayload(presenterInitData);
        }

        public event Action<IScrollerSubView<ISet>> OnLoadingViewAborted;
        
        #endregion
    }
}
