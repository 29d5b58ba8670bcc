/*
 * Shows a presenter's items one at a time using two pooled sub-views that swap roles after each
 * scroll. Awake subscribes to the presenter's Initialized event and to scroll input. The first
 * Initialized call creates both views and fills the current one with the presenter's current item.
 * On scroll input, the next item is loaded into the off-screen view, placed left or right of the
 * current one. Once it finishes updating, the tweener scrolls to it. When the scroll completes,
 * the presenter steps to that item, the pool indices swap, the old view is hidden, unused assets
 * are unloaded, and then the pending input is consumed.
 */
#region

using System;
using SelneTia.JalraTo.Audio;
using SelneTia.Framework.Audio;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.Render;
using SelneTia.JalraTo.UI.Scroller;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

#endregion

namespace SelneTia.JalraTo.Views
{
    /// <summary>
    /// Shorthand for scrollers whose source data and init data are the same type.
    /// </summary>
    public abstract class ScrollerView<TScrollerPresenter, TSharedSourceAndInitDataType, TSubViewType> : ScrollerView<
        TScrollerPresenter, TSharedSourceAndInitDataType, TSharedSourceAndInitDataType, TSubViewType>
        where TScrollerPresenter : PresenterBehaviour, IScrollerPresenter<TSharedSourceAndInitDataType, TSharedSourceAndInitDataType>
        where TSubViewType : BasicViewBehaviour, IScrollerSubView<TSharedSourceAndInitDataType>
    {
    }

    [RequireComponent(typeof(ScrollRect), typeof(ScrollerInput))]
    public abstract class ScrollerView<TScrollerPresenter, TViewSourceDataType, TViewInitDataType, TSubViewType> : CashmanViewBehaviour<TScrollerPresenter>
        where TScrollerPresenter : PresenterBehaviour, IScrollerPresenter<TViewSourceDataType, TViewInitDataType>
        where TSubViewType : BasicViewBehaviour, IScrollerSubView<TViewSourceDataType>
    {
        /// <summary>
        /// Where a sub-view is placed in the content strip before a scroll. Only ScreenCenter
        /// counts as the initial update.
        /// </summary>
        protected enum SubViewPosition
        {
            ScreenLeft,
            ScreenCenter,
            ScreenRight
        }

        /// <summary>
        /// Reversed swaps the Next and Previous mapping, either for which item is loaded or for
        /// which side the panel enters from.
        /// </summary>
        private enum MovementDirection
        {
            Natural,
            Reversed
        }

        /// <summary>
        /// Pool indices are flipped with 1 - index, which only works with exactly two views.
        /// </summary>
        private const int PoolSizeValue = 2;
        private TSubViewType[] _viewPool;
        private int _currentIndex;
        /// <summary>
        /// Set when an update starts and read when that update finishes, so only the latest pending
        /// update's position is kept.
        /// </summary>
        private SubViewPosition _startingViewPosition;
        private ScrollerInput.Direction _currentScrollDirection;
        private bool _buttonTriggeredTween;
        private bool _isInitialViewConfigured;
        /// <summary>
        /// Replaced on every ApplyDataToSubView call. The finish and abort handlers resolve
        /// whichever promise is current at that moment.
        /// </summary>
        private IPromise _currentFinishingUpdateOutcome;

        [FormerlySerializedAs("_viewGameInfoPrefab")] [SerializeField]
        private GameObject _subViewPrefab;

        [SerializeField] private bool _scaleSoundToScrollTweenSpeed;
        [SerializeField] private MovementDirection _dataIndexingDirection;
        [SerializeField] private MovementDirection _panelMovementDirection;

        /// <summary>
        /// Read only when the tweener is first created, so later changes do not alter the scroll
        /// duration.
        /// </summary>
        [SerializeField] private float _animationSpeed = 1.75f;//Swipe Animation Speed

        /// <summary>
        /// At 0 the swipe keeps normal pitch. At 1 it is pitched so the clip fits the scroll
        /// duration exactly.
        /// </summary>
        [SerializeField, Range(0f, 1f)] private float _matchSoundToScrollSpeedWeight = .5f;
        private ScrollerTweener _scrollerTweener;
        private ScrollRect _scrollRect;
        private RectTransform _contents;
        private RectTransform _rectTransform;
        private ScrollerInput _scrollerInput;
        private RectTransformInset _rectTransformInset;


        /// <summary>
        /// Lets failure handling tell an aborted sub-view load apart from other errors.
        /// </summary>
        private sealed class AbortedViewLoadingException : Exception
        {
            public AbortedViewLoadingException(string message) : base(message)
            {
            }
        }

        /// <summary>
        /// Created lazily on first use. The scroll event handlers are attached once, at creation.
        /// </summary>
        private ScrollerTweener ScrollerTweener
        {
            get
            {
                if (_scrollerTweener == null)
                {
                    _scrollerTweener = new ScrollerTweener(ScrollRect, _animationSpeed);
                    _scrollerTweener.ScrollStarted += OnScrollStart;
                    _scrollerTweener.ScrollEnded += OnScrollComplete;
                }

                return _scrollerTweener;
            }
        }

        /// <summary>
        /// Stays false until the first view is shown, and also with fewer than two items.
        /// </summary>
        protected virtual bool AreNavigationButtonsInteractable()
        {
            return _isInitialViewConfigured
                   && Presenter.ItemsCount > 1;
        }

        protected abstract string SubViewPrefabTag { get; }
        protected abstract string SwipeSoundClip { get; }

        /// <summary>
        /// Both pool accessors return null until InitSubViews has run.
        /// </summary>
        protected TSubViewType CurrentView => _viewPool != null ? _viewPool[_currentIndex] : null;
        private TSubViewType NextPooledView => _viewPool != null ? _viewPool[1 - _currentIndex] : null;
        /// <summary>
        /// These cached getters rely on Unity's object truth test, so a destroyed component is
        /// fetched again.
        /// </summary>
        protected ScrollRect ScrollRect => _scrollRect ? _scrollRect : _scrollRect = GetComponent<ScrollRect>();
        protected RectTransform Contents => _contents ? _contents : _contents = ScrollRect.content;
        protected RectTransform RectTransform => _rectTransform ? _rectTransform : _rectTransform = GetComponent<RectTransform>();
        protected ScrollerInput ScrollerInput => _scrollerInput ? _scrollerInput : _scrollerInput = GetComponent<ScrollerInput>();

        private RectTransformInset RectTransformInset
        {
            get
            {
                if (_rectTransformInset == null)
                    _rectTransformInset = GetComponent<RectTransformInset>();

                return _rectTransformInset;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            InitView();
        }

        /// <summary>
        /// When the inset is valid and the contents has a horizontal layout, applies the inset's
        /// custom spacing. It also shifts the contents by half that spacing; for example, a spacing
        /// of 20 moves them 10 units along x.
        /// </summary>
        private void Start()
        {
            if (RectTransformInset.IsValid())
            {
                var layoutGroup = Contents.GetComponent<HorizontalLayoutGroup>();
                if (layoutGroup != null)
                {
                    var newSpacing = RectTransformInset.GetCustomData<int>("spacing");

                    layoutGroup.spacing = newSpacing;

                    var contentsPosition = Contents.localPosition;
                    contentsPosition.x = contentsPosition.x + newSpacing * .5f;
                    Contents.localPosition = contentsPosition;
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Unsubscribe();
        }

        /// <summary>
        /// Runs from Awake, so subscriptions exist before the presenter can initialize.
        /// </summary>
        protected virtual void InitView()
        {
            Subscribe();
            InitScrollRectSettings();
            InitScrollerInput();
        }

        private void InitScrollerInput()
        {
            ScrollerInput.AddButtonInteractablePredicate(AreNavigationButtonsInteractable);
        }

        protected virtual void Subscribe()
        {
            Presenter.Initialized += InitScroller;
            ScrollerInput.ScrollInputDetected += OnScrollInputDetected;
        }

        protected virtual void Unsubscribe()
        {
            Presenter.Initialized -= InitScroller;
            ScrollerInput.ScrollInputDetected -= OnScrollInputDetected;
        }

        private void InitScroller(TViewInitDataType initData)
        {
            // Detaches itself, so scroller setup happens once even if Initialized is raised again.
            Presenter.Initialized -= InitScroller;

            // Scrolling is only possible with two or more items.
            ScrollerInput.HasMinItemsToScroll = Presenter.ItemsCount > 1;

            InitSubViews(initData);

            FinalizeInit();
        }

        private void InitSubViews(TViewInitDataType initData)
        {
            _viewPool = new TSubViewType[PoolSizeValue];

            // Force the scroll rect to rebuild all its layouts.
            // This ensures that we the values we use to initialize the card views reflect what we expect
            LayoutRebuilder.ForceRebuildLayoutImmediate(RectTransform);

            for (var i = 0; i < PoolSizeValue; i++)
            {
                _viewPool[i] = InstantiateNewView(_subViewPrefab, i);
            }
        }

        protected virtual void FinalizeInit()
        {
            ConfigureInitialView();
        }

        private TSubViewType InstantiateNewView(GameObject prefab, int viewIndex)
        {
            // Each view is named from the tag plus its pool index, for example "<tag> 0".
            var gameContainer = Instantiator.Instantiate<GameObject>(prefab, Contents, false);
            gameContainer.name = SubViewPrefabTag + " " + viewIndex;

            var view = gameContainer.GetComponent<TSubViewType>();
            // Initialize the width of the New card
            view.LayoutElement.minWidth = RectTransform.rect.size.x;

            return view;
        }

        /// <summary>
        /// The returned promise is not awaited. The flag and button refresh happen right after the
        /// update is started.
        /// </summary>
        protected void ConfigureInitialView()
        {
            ApplyDataToSubView(Presenter.CurrentItem, CurrentView, SubViewPosition.ScreenCenter);
            Canvas.ForceUpdateCanvases();

            _isInitialViewConfigured = true;
            ScrollerInput.RefreshButtonState();
        }

        protected virtual bool IsSourceDataValid(TViewSourceDataType sourceData)
        {
            return sourceData != null;
        }

        /// <summary>
        /// Always returns a fresh promise. Invalid data fails it at once without touching the view.
        /// Otherwise, the promise resolves when the view reports it finished updating, or fails if
        /// it reports an abort.
        /// </summary>
        private IPromise ApplyDataToSubView(TViewSourceDataType sourceData, TSubViewType view, SubViewPosition viewPosition)
        {
            _currentFinishingUpdateOutcome = new Promise();
            if (!IsSourceDataValid(sourceData))
            {
                Log.Warn(this, "GameConfiguration is null");
                _currentFinishingUpdateOutcome.ReportFail(new Exception($"sourceData {(sourceData != null ? sourceData.GetType() : typeof(TViewSourceDataType))} isn't valid!"));
            }
            else
            {
                _startingViewPosition = viewPosition;
                ApplyDataToSubView_Internal(sourceData, view, viewPosition);

                if (viewPosition == SubViewPosition.ScreenCenter)
                {
                    // Reported right after the update is started, without waiting for it to
                    // finish.
                    view.ReportViewOnScreen(true);
                }
            }

            return _currentFinishingUpdateOutcome;
        }

        protected virtual void ApplyDataToSubView_Internal(TViewSourceDataType sourceData, TSubViewType view, SubViewPosition viewPosition)
        {
            // Both handlers are removed together when either event fires, so they don't pile up on
            // reused views.
            view.OnViewUpdated += OnViewFinishedUpdating;
            view.OnLoadingViewAborted += OnLoadingViewAborted;

            // Only the centre placement counts as the initial update.
            var initialUpdate = viewPosition == SubViewPosition.ScreenCenter;
            view.UpdateView(sourceData, initialUpdate);
        }

        protected virtual void OnViewFinishedUpdating(IScrollerSubView<TViewSourceDataType> view)
        {
            view.OnViewUpdated -= OnViewFinishedUpdating;
            view.OnLoadingViewAborted -= OnLoadingViewAborted;

            // The view is placed first, then visibility is set, and only then is the promise
            // dispatched. This way a scroll chained on the promise starts from the final layout.
            PositionView(view, _startingViewPosition);
            UpdateSubViewVisibility();
            _currentFinishingUpdateOutcome.Dispatch();
        }

        private void OnLoadingViewAborted(IScrollerSubView<TViewSourceDataType> view)
        {
            view.OnViewUpdated -= OnViewFinishedUpdating;
            view.OnLoadingViewAborted -= OnLoadingViewAborted;

            // The failure is routed to OnApplyDataToSubViewFailed, which quietly consumes the
            // input.
            _currentFinishingUpdateOutcome.ReportFail(new AbortedViewLoadingException("AbortedLoadingView"));
        }

        /// <summary>
        /// With the two views side by side, the entering view is put on one side and the strip is
        /// scrolled so the current view stays in sight. A left entry becomes the first child, and
        /// position 1 shows the current view. A right entry becomes the last child, and position 0
        /// shows the current view.
        /// </summary>
        private void PositionView(IScrollerSubView<TViewSourceDataType> view, SubViewPosition viewPosition)
        {
            if (view == null)
                throw new ArgumentException("view cannot be null!");
            var scrollRectNormalizedPosition = 0f;
            switch (viewPosition)
            {
                case SubViewPosition.ScreenCenter:
                    view.RectTransform.SetAsFirstSibling();
                    break;

                case SubViewPosition.ScreenLeft:
                    view.RectTransform.SetAsFirstSibling();
                    scrollRectNormalizedPosition = 1f;
                    break;

                case SubViewPosition.ScreenRight:
                    view.RectTransform.SetAsLastSibling();
                    break;
            }

            Contents.localPosition = Vector3.zero;
            ScrollRect.horizontalNormalizedPosition = scrollRectNormalizedPosition;
            Canvas.ForceUpdateCanvases();
        }

        private void UpdateSubViewVisibility()
        {
            if (_viewPool == null)
            {
                UnityEngine.Debug.LogError("_viewPool is null!");
            }
            CurrentView.SetVisible(true);
            // The second view is shown only while a scroll tween runs, and it is hidden again once
            // the scroll completes.
            NextPooledView.SetVisible(IsScrolling); // hide the NextView when the view is not scrolling
        }

        private void OnScrollInputDetected(ScrollerInput.Direction direction)
        {
            // Input that arrives while UI is disabled or a scroll is running is consumed and
            // dropped.
            if (!UIEnabled.Value
                || IsScrolling)
            {
                IgnoreScrollInput();
                return;
            }

            _currentScrollDirection = direction;

            var nextData = GetNextData(direction);
            var viewStartPosition = GetViewStartPosition(direction);

            // Scrolls toward the side the new view was placed on: 0 for a left entry, 1 for a
            // right entry.
            var targetScrollPosition = viewStartPosition == SubViewPosition.ScreenLeft ? 0f : 1f;

            ApplyDataToSubView(nextData, NextPooledView, viewStartPosition).Then(() => { StartScroll(targetScrollPosition); })
                                                                           .Fail(OnApplyDataToSubViewFailed);
        }

        /// <summary>
        /// Aborted loads consume the input silently. Any other failure is only logged, and the
        /// input is left unconsumed.
        /// </summary>
        private void OnApplyDataToSubViewFailed(Exception exception)
        {
            if (exception.Is<AbortedViewLoadingException>())
            {
                IgnoreScrollInput();
            }
            else
            {
                Log.Error(this, "Recieved exception when applying data to subview. {0}, Message: {1}", exception.GetType(), exception.Message);
            }
        }

        private void IgnoreScrollInput()
        {
            ScrollerInput.ConsumeInput();
        }

        /// <summary>
        /// With Natural, Next enters from the right and Previous from the left. Reversed mirrors
        /// both.
        /// </summary>
        private SubViewPosition GetViewStartPosition(ScrollerInput.Direction direction)
        {
            return direction == ScrollerInput.Direction.Next
                ? _panelMovementDirection == MovementDirection.Natural ? SubViewPosition.ScreenRight : SubViewPosition.ScreenLeft
                : _panelMovementDirection == MovementDirection.Natural ? SubViewPosition.ScreenLeft : SubViewPosition.ScreenRight;
        }

        /// <summary>
        /// Independent of the panel direction, so the item order and the slide side can be flipped
        /// separately.
        /// </summary>
        private TViewSourceDataType GetNextData(ScrollerInput.Direction stepDirection)
        {
            return stepDirection == ScrollerInput.Direction.Next
                ? _dataIndexingDirection == MovementDirection.Natural ? Presenter.NextItem : Presenter.PreviousItem
                : _dataIndexingDirection == MovementDirection.Natural ? Presenter.PreviousItem : Presenter.NextItem;
        }

        private void SwapNextAndCurrentView()
        {
            _currentIndex = 1 - _currentIndex;
        }

        private void InitScrollRectSettings()
        {
            RectTransform.localPosition = Vector3.zero;
        }

        private bool IsScrolling => ScrollerTweener.IsScrolling;

        private void StartScroll(float normalizedPosition)
        {
            ScrollerTweener.StartScroll(normalizedPosition);
        }

        private void OnScrollStart()
        {
            PlaySwipeSound();

            UpdateSubViewVisibility();

            CurrentView.ReportViewBeganExitingScreen();
        }

        private void OnScrollComplete()
        {
            // The presenter steps first and the indices swap next, so CurrentView then refers to
            // the view that just scrolled in.
            SetNewItemAsCurrent(_currentScrollDirection);
            SwapNextAndCurrentView();
            UpdateSubViewVisibility();

            CurrentView.ReportViewOnScreen(false);

            // Input is consumed only after the unload settles, whether it succeeds or fails. This
            // keeps further swipes blocked until then.
            AssetModel.UnloadUnusedAssets(false)
                      .Finally(() =>
                       {
                           ScrollerInput.ConsumeInput();
                           Log.Debug(this, "AssetModel.UnloadUnusedAssets");
                       });
        }

        /// <summary>
        /// Mirrors GetNextData, so the presenter lands on the same item that was loaded into the
        /// view.
        /// </summary>
        private void SetNewItemAsCurrent(ScrollerInput.Direction scrollDirection)
        {
            if (_dataIndexingDirection == MovementDirection.Natural)
            {
                if (scrollDirection == ScrollerInput.Direction.Next)
                {
                    Presenter.StepToNextItem();
                }
                else
                {
                    Presenter.StepToPreviousItem();
                }
            }
            else
            {
                if (scrollDirection == ScrollerInput.Direction.Next)
                {
                    Presenter.StepToPreviousItem();
                }
                else
                {
                    Presenter.StepToNextItem();
                }
            }
        }

        private void PlaySwipeSound()
        {
            // A null or empty clip name plays no sound.
            if (string.IsNullOrEmpty(SwipeSoundClip))
                return;

            var swipeAudioSource = PlayClip(SwipeSoundClip, 0f, false, AudioGroups.Sounds, 1f, 0, -1d);

            if (!_scaleSoundToScrollTweenSpeed)
                return;

            var clip = swipeAudioSource.clip;
            if (clip == null)
                return;

            // speed is the pitch that would fit the whole clip into one scroll. For example, a 1 s
            // clip over a 0.57 s scroll gives about 1.75. The weight blends between normal pitch 1
            // and that value.
            var speed = clip.length / ScrollerTweener.TweenDuration;
            // For example, a speed of 1.75 with a weight of 0.5 gives a pitch of 1.375.
            var pitch = Mathf.Lerp(1f, speed, _matchSoundToScrollSpeedWeight);
            swipeAudioSource.pitch = pitch;
        }
    }
}
