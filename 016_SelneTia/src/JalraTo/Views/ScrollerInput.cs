/*
 * Turns next/previous button clicks and horizontal drags into single page-step requests sent
 * through ScrollInputDetected, with the attached ScrollRect disabled so it does not move content
 * itself. Each step locks input by clearing the consumed and drag-enabled flags, and no further
 * step is raised until ConsumeInput is called. Drag-enabled is restored later by pointer-up,
 * end-drag or ConsumeInput, depending on whether a button started the step. Button interactability
 * combines not-dragging, consumed input, the minimum-items flag and the UI state, which an
 * external predicate can either narrow or replace. The buttons carry EventTriggers that forward
 * their pointer and drag events to the same handlers.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Extensions.UnityEventSystems;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.Render;
using SelneTia.JalraTo.UI;
using SelneTia.CyleBex;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SelneTia.JalraTo.Views
{
    public sealed class ScrollerInput : BasicCashmanViewBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        public enum Direction
        {
            /// <summary>
            /// The values are signed, so -1 and +1 can act as step offsets.
            /// </summary>
            Previous = -1,
            Next = 1
        }
        
        [FormerlySerializedAs("NextButton")]
        public CashmanButton _nextButton;
        
        [FormerlySerializedAs("PrevButton")]
        public CashmanButton _prevButton;
        
        /// <summary>
        /// This is true between a button-started step and ConsumeInput; while it is set, pointer-up
        /// does not re-enable dragging, and ConsumeInput re-enables it instead.
        /// </summary>
        private bool _buttonTriggeredScroll;    
        private bool _externalInteractionPredicateReplaces;
        private bool _isDragging;
        private bool _hasMinItemsToScroll = true;
        
        [SerializeField]
        private bool _allowsDragging = true;
        [FormerlySerializedAs("PixelsToDragForPageTurn")]
        [SerializeField]
        private int _pixelsToDragForPageTurn = 50;
        
        private UnityEngine.UI.ScrollRect _scrollRect;
        private RectTransform _contents;
        private RectTransform _rectTransform;
        private RectTransformInset _rectTransformInset;

        /// <summary>
        /// Starts true so the first step is allowed; it is false from each step until ConsumeInput.
        /// </summary>
        private bool _isInputConsumed = true;
        private bool _isScrollingEnabled = true;
        private bool _isDragEnabled = true;
        /// <summary>
        /// There is only one predicate slot: each Add or Override call replaces the previous
        /// predicate and its mode.
        /// </summary>
        private Func<bool> _externalInteractablePredicate;

        private UnityEngine.UI.ScrollRect ScrollRect
        {
            get
            {
                return _scrollRect ? _scrollRect : (_scrollRect = GetComponent<UnityEngine.UI.ScrollRect>());
            }
        }

        private bool IsInputConsumed
        {
            get { return _isInputConsumed; }
            set
            {
                _isInputConsumed = value;
            }
        }

        private bool AreNavigationButtonsInteractable
        {
            get
            {
                // For example, with the base state false and a predicate returning true, override
                // mode gives true and add mode gives false.
                var allowNavigation = UiEnabledAndStateActive.Value;
                if (_externalInteractablePredicate != null)
                {
                    var externalResult = _externalInteractablePredicate();
                    if (_externalInteractionPredicateReplaces)
                    {
                        allowNavigation = externalResult;
                    }
                    else
                    {
                        allowNavigation &= externalResult;
                    }
                }
                
                return allowNavigation;
            }
        }

        public event Action<Direction> ScrollInputDetected;

        public bool HasMinItemsToScroll
        {
            private get { return _hasMinItemsToScroll; }
            set
            {
                // Setting this to false deactivates both buttons; setting it back to true does not
                // reactivate them.
                _hasMinItemsToScroll = value;
                if (!value)
                {
                    HideButtons();
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();            
            InitView();
        }

        private void InitView()
        {
            InitScrollRectSettings();
            InitButtons();
        }

        private void InitButtons()
        {
            if (_nextButton != null)
            {
                _nextButton.onClick.AddListener(OnNextButtonPressed);
                _nextButton.SetAudioModel(CashmanAudioModel);
                
                BindPointerEvents(_nextButton);
            }
            if (_prevButton != null)
            {
                _prevButton.onClick.AddListener(OnPreviousButtonPressed);
                _prevButton.SetAudioModel(CashmanAudioModel);
                
                BindPointerEvents(_prevButton);
            }
            // Runs once after binding so the buttons start with the current interactable state.
            UpdateButtonsState();
        }

        private bool IsCurrentlyInteractable()
        {
            // All four conditions must hold, so the buttons are grey during a drag or while a step
            // is waiting for ConsumeInput.
            return !_isDragging && IsInputConsumed && HasMinItemsToScroll && AreNavigationButtonsInteractable;
        }
        
        protected override void UpdateButtonsState()
        {
            base.UpdateButtonsState();

            var shouldBeInteractable = IsCurrentlyInteractable();
            if(_prevButton != null)
                _prevButton.interactable = shouldBeInteractable;
            if(_nextButton)
                _nextButton.interactable = shouldBeInteractable;
        }

        private void HideButtons()
        {
            if (_nextButton != null)
            {
                _nextButton.gameObject.SetActive(false);
            }
            if(_prevButton != null)
            {
                _prevButton.gameObject.SetActive(false);
            }
        }
        
        public void RefreshButtonState()
        {
            UpdateButtonsState();
        }

        private void BindPointerEvents(Button target)
        {
            // A new EventTrigger is added on every call, so drags or presses that start on a
            // button still reach this component's handlers.
            var eventTrigger = target.gameObject.AddComponent<EventTrigger>();

            eventTrigger.BindToEventTrigger(EventTriggerType.PointerDown, CreateHandlerProxy<PointerEventData>(OnPointerDown));
            eventTrigger.BindToEventTrigger(EventTriggerType.PointerUp, CreateHandlerProxy<PointerEventData>(OnPointerUp));
            eventTrigger.BindToEventTrigger(EventTriggerType.BeginDrag, CreateHandlerProxy<PointerEventData>(OnBeginDrag));
            eventTrigger.BindToEventTrigger(EventTriggerType.Drag, CreateHandlerProxy<PointerEventData>(OnDrag));
            eventTrigger.BindToEventTrigger(EventTriggerType.EndDrag, CreateHandlerProxy<PointerEventData>(OnEndDrag));
        }
        
        private Action<BaseEventData> CreateHandlerProxy<T>(Action<T> handler) where T : BaseEventData
        {
            // The cast throws InvalidCastException if the event data is not of type T.
            return arg => handler((T)arg);
        }

        private void OnNextButtonPressed()
        {
            if (UIEnabled.Value)
            {
                _buttonTriggeredScroll = true;
                StepScreenDirection(Direction.Next);
            }
        }

        private void OnPreviousButtonPressed()
        {
            if (UIEnabled.Value)
            {
                _buttonTriggeredScroll = true;
                StepScreenDirection(Direction.Previous);
            }
        }

        private void StepScreenDirection(Direction direction)
        {
            // This is the single gate for both buttons and drags: the three flags are checked
            // here, and the lock is set before listeners are notified.
            if (UIEnabled.Value && IsInputConsumed && _isDragEnabled)
            {
                _isDragEnabled = false;
                _isInputConsumed = false;
                UpdateButtonsState();
                ScrollInputDetected.Call(direction);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }
        
        public void OnPointerUp(PointerEventData eventData)
        {
            if (!_allowsDragging)
                return;

            if (!UIEnabled.Value)
                return;
            
            // After a drag-started step, drag is re-armed here on release; after a button-started
            // step, ConsumeInput re-arms it.
            if (!_buttonTriggeredScroll)
            {
                _isDragEnabled = true;
            }
            
            // Scrolling is re-enabled only once the last step has been consumed and there are
            // enough items.
            if (IsInputConsumed && HasMinItemsToScroll)
            {
                UpdateButtonsState();
                SetScrollingEnabled(true);
            }
        }
        
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!_allowsDragging)
                return;

            if (!UIEnabled.Value || !_isScrollingEnabled)
                return;

            if (_isDragEnabled)
            {
                UpdateButtonsState();
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!_allowsDragging)
                return;

            if (!UIEnabled.Value || !IsInputConsumed || !_isScrollingEnabled || !_isDragEnabled)
                return;

            // The first qualifying drag frame marks the drag and greys the buttons.
            if (!_isDragging)
            {
                _isDragging = true;
                UpdateButtonsState();
            }
            
            Direction direction;
            // The step fires from within the drag as soon as the threshold is met; the cleared
            // drag-enabled flag then stops more steps in the same drag.
            if (DragThresholdExceeded(eventData, out direction))
            {
                StepScreenDirection(direction);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!_allowsDragging)
                return;

            if (!_isScrollingEnabled)
                return;
            
            // Dragging is re-armed here only if the step has already been consumed; otherwise
            // ConsumeInput or pointer-up re-arms it.
            _isDragging = false;
            
            if (IsInputConsumed)
            {
                _isDragEnabled = true;
                UpdateButtonsState();
            }
        }

        private void SetScrollingEnabled(bool isEnabled)
        {
            _isScrollingEnabled = isEnabled;
        }

        private bool DragThresholdExceeded(PointerEventData eventData, out Direction direction)
        {
            bool thresholdExceeded;
            // Only horizontal distance counts, and the comparison is inclusive: with a threshold
            // of 50, a press at x=200 and a pointer at x=140 give 60, which is enough.
            thresholdExceeded = Mathf.Abs(eventData.pressPosition.x - eventData.position.x) >= _pixelsToDragForPageTurn;
            // Moving right gives Previous and moving left gives Next; for 200 to 140, 200 < 140 is
            // false, so the direction is Next.
            direction = eventData.pressPosition.x < eventData.position.x ? Direction.Previous : Direction.Next;
            return thresholdExceeded;
        }

       
        private void InitScrollRectSettings()
        {
            // With the ScrollRect disabled, content moves only through whatever handles
            // ScrollInputDetected.
            ScrollRect.enabled = false;
        }

        /// <summary>
        /// This must be called after each step to unlock input; until then the buttons stay
        /// non-interactable and drags are ignored.
        /// </summary>
        public void ConsumeInput()
        {
            if (_buttonTriggeredScroll)
            {
                _isDragEnabled = true;
            }
            _buttonTriggeredScroll = false;
            _isInputConsumed = true;
            UpdateButtonsState();
        }

        /// <summary>
        /// In add mode, the predicate is ANDed with the UI-enabled-and-active state, so it can only
        /// disable the buttons.
        /// </summary>
        public void AddButtonInteractablePredicate(Func<bool> interactablePredicate)
        {
            _externalInteractionPredicateReplaces = false;
            _externalInteractablePredicate = interactablePredicate;
            UpdateButtonsState();
        }

        /// <summary>
        /// In override mode, the predicate's result alone replaces the UI-enabled-and-active state.
        /// </summary>
        public void OverrideButtonInteractablePredicate(Func<bool> interactablePredicate)
        {
            _externalInteractionPredicateReplaces = true;
            _externalInteractablePredicate = interactablePredicate;
            UpdateButtonsState();
        }
    }
}
