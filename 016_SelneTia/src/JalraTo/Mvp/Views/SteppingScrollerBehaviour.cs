/*
 * Turns a ScrollRect into a paged scroller that moves one content child at a time. On Start it
 * sizes every child to the viewport with a LayoutElement, collects the children that implement
 * IBasicScrollerSubView and jumps to the starting index. Input from the required ScrollerInput
 * picks a target one step forward or back, and a lazily created ScrollerTweener animates to that
 * target's normalized position. The tweener's start and end events play a sound, tell the outgoing
 * and incoming sub-views, consume the input and publish the new index through CurrentIndex. Input
 * toward an edge that can't be passed is consumed without scrolling.
 */
#region

using System.Collections.Generic;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.UI.Scroller;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Views;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;
using UnityEngine.UI;
using Log = SelneTia.CyleBex.Core.Logging.Log;

#endregion

namespace SelneTia.JalraTo.Mvp.Views
{
    [RequireComponent(typeof (ScrollerInput))]
    public class SteppingScrollerBehaviour : BasicViewBehaviour
    {
        [SerializeField]
        [SoundPath]
        private string _soundClipName;
        /// <summary>
        /// Read only when the tweener is first created, so changing it later has no effect on that
        /// instance.
        /// </summary>
        [SerializeField]
        private float _animationSpeed = 1.75f;
        [SerializeField]
        private int _startingIndex;

        private readonly List<IBasicScrollerSubView> _subViews = new List<IBasicScrollerSubView>();

        private ScrollRect _scrollRect;
        private RectTransform _scrollRectTransform;
        private ScrollerTweener _scrollerTweener;
        private ScrollerInput _scrollerInput;

        private MutableBindableProperty<int> _currentIndex;
        /// <summary>
        /// Holds the index chosen in OnScrollInput until OnScrollComplete commits it to
        /// CurrentIndex.
        /// </summary>
        private int _targetIndex;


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

        private RectTransform ScrollRectTransform
        {
            get
            {
                if (_scrollRectTransform == null)
                {
                    _scrollRectTransform = ScrollRect.GetComponent<RectTransform>();
                }
                return _scrollRectTransform;
            }
        }

        /// <summary>
        /// Created on first use. Its start and end events are subscribed only here, so each is
        /// subscribed once.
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

        private ScrollerInput ScrollerInput
        {
            get
            {
                if (_scrollerInput == null)
                {
                    _scrollerInput = GetComponent<ScrollerInput>();
                }
                return _scrollerInput;
            }
        }

        private bool CanScrollPrevious => CurrentIndex.Value > 0;
        private bool CanScrollNext => CurrentIndex.Value < MaxChildIndex;
        public int ItemsCount => ScrollRect.content.childCount;

        /// <summary>
        /// Valid indexes run from 0 to this value. It is -1 when the content has no children.
        /// </summary>
        private int MaxChildIndex
        {
            get { return ScrollRect.content.childCount - 1; }
        }

        /// <summary>
        /// When true, _subViews is indexed by CurrentIndex, which assumes every child has a
        /// sub-view. The initialization step logs an error when that doesn't hold.
        /// </summary>
        private bool AreChildrenAreScrollerSubViews => _subViews.Count > 0;

        /// <summary>
        /// Starts at _startingIndex. SetCurrentIndex creates the property the same way if it
        /// doesn't exist yet.
        /// </summary>
        public BindableProperty<int> CurrentIndex => _currentIndex ?? (_currentIndex = new MutableBindableProperty<int>(_startingIndex));

        private bool CanScrollInDirection(ScrollerInput.Direction direction)
        {
            return direction == ScrollerInput.Direction.Next ? CanScrollNext : CanScrollPrevious;
        }

        private void Start()
        {
            Init();
        }

        protected override void OnDestroy()
        {
            Dispose();
            base.OnDestroy();
        }

        private void Init()
        {
            ScrollerInput.ScrollInputDetected += OnScrollInput;
            InitializeScrollerChildElements();
            SetInitPosition();
            if (AreChildrenAreScrollerSubViews)
            {
                _subViews[CurrentIndex.Value].ReportViewOnScreen(true);
            }
        }

        private void SetInitPosition()
        {
            float targetPosition = GetNormalizedTargetPosition(CurrentIndex.Value);
            if (ScrollRect.horizontal)
            {
                ScrollRect.horizontalNormalizedPosition = targetPosition;
            }
            else
            {
                ScrollRect.verticalNormalizedPosition = targetPosition;
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(ScrollRectTransform);
        }

        private void InitializeScrollerChildElements()
        {
            // The layout is rebuilt first so the viewport size copied to the children is current.
            LayoutRebuilder.ForceRebuildLayoutImmediate(ScrollRectTransform);
            Vector2 size = ScrollRectTransform.rect.size;
            foreach (Transform child in ScrollRect.content)
            {
                // Giving each child a minimum size equal to the viewport makes one page hold
                // exactly one child.
                LayoutElement le = child.EnsureComponent<LayoutElement>();
                le.minWidth = size.x;
                le.minHeight = size.y;
                
                IBasicScrollerSubView scrollerSubView = child.GetComponent<IBasicScrollerSubView>();
                if (scrollerSubView != null)
                {
                    _subViews.Add(scrollerSubView);
                }
            }
            // Having no sub-views is allowed. An error is logged only when some children have them
            // and others don't.
            if(_subViews.Count != 0 && _subViews.Count != ItemsCount)
            {
                Log.Error(this, "Some of the child views of sub scroller are missing views implementing: {0}", typeof(IBasicScrollerSubView));
            }
        }

        private void Dispose()
        {
            ScrollerInput.ScrollInputDetected -= OnScrollInput;
        }

        private void OnScrollInput(ScrollerInput.Direction direction)
        {
            if (!CanScrollInDirection(direction))
            {
                // Input at an edge is consumed so the ScrollerInput doesn't keep reporting it.
                ScrollerInput.ConsumeInput();
                return;
            }
            _targetIndex = CurrentIndex.Value + GetOffsetFromDirection(direction);
            float targetPosition = GetNormalizedTargetPosition(_targetIndex);
            ScrollerTweener.StartScroll(targetPosition);
        }

        /// <summary>
        /// Example: with 5 items, index 2 gives 2/4 = 0.5 and index 4 gives 1. With 0 or 1 items it
        /// returns 0, which avoids dividing by zero.
        /// </summary>
        private float GetNormalizedTargetPosition(int targetIndex)
        {
            if (ItemsCount <= 1)
            {
                return 0f;
            }
            return (float) targetIndex/(ItemsCount - 1);
        }

        private int GetOffsetFromDirection(ScrollerInput.Direction direction)
        {
            return direction == ScrollerInput.Direction.Next ? 1 : -1;
        }

        private void OnScrollStart()
        {
            PlayScrollSound();
            if (AreChildrenAreScrollerSubViews)
            {
                // The outgoing view is told before CurrentIndex changes, so it still indexes the
                // old page.
                _subViews[CurrentIndex.Value].ReportViewBeganExitingScreen();
            }
        }

        private void OnScrollComplete()
        {
            // Input is consumed only when the tween finishes. The target index is then committed,
            // and the new page is reported on screen with false, unlike the true passed during
            // Init.
            ScrollerInput.ConsumeInput();
            SetCurrentIndex(_targetIndex);

            if (AreChildrenAreScrollerSubViews)
            {
                _subViews[CurrentIndex.Value].ReportViewOnScreen(false);
            }
        }

        private void SetCurrentIndex(int index)
        {
            if (_currentIndex == null)
            {
                _currentIndex = new MutableBindableProperty<int>(_startingIndex);
            }
            _currentIndex.Value = index;
        }

        private void PlayScrollSound()
        {
            PlayClip(_soundClipName, 0f, false);
        }
    }
}
