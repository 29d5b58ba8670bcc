/*
 * Turns a horizontal ScrollRect into a pager whose pages are the content's children, laid out side
 * by side around the content's origin. During a drag the content follows the pointer directly. On
 * release, OnEndDrag picks either the start page or its neighbour, and ScrollToPage sets a target
 * that Update eases toward each frame until it snaps there. Page indexes and content x are
 * converted both ways through PagePosition and CurrentPage. Both assume UpdateListItemPositions
 * and UpdateListItemsSize have laid the children out at the view's width.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Libraries.UIExtensions
{
    /// <summary>
    /// Pages a horizontal ScrollRect. The content's children lie side by side, one page the size of
    /// this view, centred on the content's origin; a drag past PageChangeThreshold of a page or the
    /// next and previous buttons move one page, and the content then settles on it.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollSnap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Button nextButton;
        public Button prevButton;
        /// <summary>
        /// Fraction of the remaining distance covered per second of unscaled time; see Update.
        /// </summary>
        public float ScrollSpeed = 10f;
        /// <summary>
        /// Fraction of PageWidth a drag must exceed to turn the page; with a 400-wide view and 0.2
        /// that is 80 units.
        /// </summary>
        public float PageChangeThreshold = 0.2f;

        public event Action OnScrollStarted;
        public event Action OnScrollEnded;
        /// <summary>
        /// Raised when a drag starts; positive when it heads for the next page.
        /// </summary>
        public event Action<float> OnInteractionStarted;
        /// <summary>
        /// Raised when a drag is released far enough to turn the page: -1 back, 1 forward.
        /// </summary>
        public event Action<int> OnDragChangedPage;

        private ScrollRect _scrollRect;
        private bool _scrollingEnabled = true;
        private bool _isDragging;
        /// <summary>
        /// True while Update is easing the content toward _targetPosition; a new drag clears it.
        /// </summary>
        private bool _isSettling;
        /// <summary>
        /// Content x that centres the target page, which is the negative of its PagePosition.
        /// </summary>
        private float _targetPosition;
        private float _dragStartPosition;
        /// <summary>
        /// The page the current drag or scroll began on; Update compares it with the page the
        /// content comes to rest on.
        /// </summary>
        private int _startPage;

        private ScrollRect ScrollRect
        {
            get
            {
                if (_scrollRect == null)
                {
                    _scrollRect = GetComponent<ScrollRect>();
                }
                return _scrollRect;
            }
        }

        private RectTransform Content
        {
            get { return ScrollRect.content; }
        }

        private float PageWidth
        {
            // Width of this view's own rect, so every page is exactly one view wide.
            get { return ((RectTransform)transform).rect.width; }
        }

        private int PageCount
        {
            get { return Content.childCount; }
        }

        private void Awake()
        {
            if (nextButton)
            {
                nextButton.onClick.AddListener(NextPage);
            }
            if (prevButton)
            {
                prevButton.onClick.AddListener(PreviousPage);
            }
        }

        /// <summary>
        /// The page whose centre is nearest the view's centre; 0 while the view has no width.
        /// </summary>
        public int CurrentPage()
        {
            if (PageWidth <= 0f || PageCount == 0)
            {
                return 0;
            }
            // Inverts PagePosition: with 3 pages 100 wide, a content x of 100 gives 1 - 1 = 0 and
            // an x of -100 gives page 2; mid-drag values round to the nearest page and are clamped
            // to the valid range.
            float page = (PageCount - 1) * 0.5f - Content.anchoredPosition.x / PageWidth;
            return Mathf.Clamp(Mathf.RoundToInt(page), 0, PageCount - 1);
        }

        public void SetScrollingEnabled(bool isEnabled)
        {
            _scrollingEnabled = isEnabled;
            // Turning horizontal off also blocks the ScrollRect's own horizontal movement, not
            // just this pager's handling.
            ScrollRect.horizontal = isEnabled;
        }

        public void SetArrowsEnabled(bool isEnabled)
        {
            if (nextButton)
            {
                nextButton.interactable = isEnabled;
            }
            if (prevButton)
            {
                prevButton.interactable = isEnabled;
            }
        }

        public void UpdateListItemPositions()
        {
            // Page 0 goes leftmost; with 3 pages 100 wide the children sit at -100, 0 and 100.
            for (int i = 0; i < PageCount; i++)
            {
                var item = Content.GetChild(i) as RectTransform;
                // Children that are not RectTransforms are skipped here but still count as pages
                // in PageCount.
                if (item != null)
                {
                    item.anchoredPosition = new Vector2(PagePosition(i), 0f);
                }
            }
        }

        public void UpdateListItemsSize()
        {
            var size = ((RectTransform)transform).rect.size;
            for (int i = 0; i < PageCount; i++)
            {
                var item = Content.GetChild(i) as RectTransform;
                if (item != null)
                {
                    // sizeDelta equals the child's size only when its anchors meet at one point; a
                    // child stretched by its anchors ends up larger than the view.
                    item.sizeDelta = size;
                }
            }
        }

        public void NextPage()
        {
            // Arrow presses are ignored mid-drag so they cannot fight the pointer.
            if (_scrollingEnabled && !_isDragging)
            {
                ScrollToPage(CurrentPage() + 1);
            }
        }

        public void PreviousPage()
        {
            if (_scrollingEnabled && !_isDragging)
            {
                ScrollToPage(CurrentPage() - 1);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!_scrollingEnabled)
            {
                return;
            }
            // Clearing _isSettling hands control from Update back to the pointer, so a drag can
            // catch the content mid-ease.
            _isDragging = true;
            _isSettling = false;
            _startPage = CurrentPage();
            _dragStartPosition = Content.anchoredPosition.x;
            if (OnInteractionStarted != null)
            {
                // pressPosition minus position is positive when the pointer moves left, which is
                // the way toward the next page.
                OnInteractionStarted(eventData.pressPosition.x - eventData.position.x);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_isDragging)
            {
                // Adds the pointer's total travel since the press, in screen units, to where the
                // content stood when the drag began.
                SetContentPosition(_dragStartPosition + eventData.position.x - eventData.pressPosition.x);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!_isDragging)
            {
                return;
            }
            _isDragging = false;
            float offset = Content.anchoredPosition.x - _dragStartPosition;
            int page = _startPage;
            // Example: with PageWidth 400 and threshold 0.2, a 100-unit drag left gives an offset
            // of -100, which is past 80, so direction is 1 and the next page is chosen.
            if (Mathf.Abs(offset) > PageWidth * PageChangeThreshold)
            {
                int direction = offset < 0f ? 1 : -1;
                // At the first or last page the clamp keeps the start page, and no page-change
                // event is raised.
                page = Mathf.Clamp(_startPage + direction, 0, PageCount - 1);
                if (page != _startPage && OnDragChangedPage != null)
                {
                    OnDragChangedPage(direction);
                }
            }
            // The drag's start page, not whatever page is under the view now, is what Update
            // compares against when the content comes to rest.
            ScrollToPage(page, _startPage);
        }

        private void ScrollToPage(int page)
        {
            ScrollToPage(page, CurrentPage());
        }

        private void ScrollToPage(int page, int fromPage)
        {
            _startPage = fromPage;
            // The Max keeps the upper clamp bound at zero or more when the content has no
            // children.
            _targetPosition = -PagePosition(Mathf.Clamp(page, 0, Mathf.Max(PageCount - 1, 0)));
            _isSettling = true;
            if (OnScrollStarted != null)
            {
                OnScrollStarted();
            }
        }

        /// <summary>
        /// Once the content settles on another page, scrolling and the arrows stay off until the
        /// owner has refilled its pages and turns them on again.
        /// </summary>
        private void Update()
        {
            if (!_isSettling)
            {
                return;
            }
            // Uses unscaled time so paging still moves while the time scale is zero; with
            // ScrollSpeed 10 at 60 frames a second, each frame covers about a sixth of the
            // remaining way.
            float position = Mathf.Lerp(Content.anchoredPosition.x, _targetPosition, Mathf.Clamp01(Time.unscaledDeltaTime * ScrollSpeed));
            // Within half a unit the content jumps to the exact target, because the easing alone
            // would never quite reach it.
            if (Mathf.Abs(position - _targetPosition) < 0.5f)
            {
                position = _targetPosition;
                _isSettling = false;
            }
            // The position is applied before CurrentPage is read, so the page check sees the
            // resting position.
            SetContentPosition(position);
            if (!_isSettling)
            {
                if (CurrentPage() != _startPage)
                {
                    SetScrollingEnabled(false);
                    SetArrowsEnabled(false);
                }
                if (OnScrollEnded != null)
                {
                    OnScrollEnded();
                }
            }
        }

        private float PagePosition(int page)
        {
            return (page - (PageCount - 1) * 0.5f) * PageWidth;
        }

        private void SetContentPosition(float x)
        {
            Content.anchoredPosition = new Vector2(x, Content.anchoredPosition.y);
        }
    }
}
