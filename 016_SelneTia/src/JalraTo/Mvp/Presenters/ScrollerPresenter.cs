/*
 * Base presenter for a scroller that steps through a list of items as a ring. A subclass fills the
 * list and chooses the starting item; InitializeState then sets the index and raises Initialized
 * with InitData, or logs an error and closes. Stepping wraps past either end, and Close dispatches
 * the back trigger once.
 */
namespace SelneTia.JalraTo.Mvp.Presenters
{
    using System;
    using System.Collections.Generic;
    using Core.Extensions.CSharp;
    using SelneTia.CyleBex.Core.Logging;

    /// <summary>
    /// Shorthand for scrollers whose source items and init data share one type.
    /// </summary>
    public abstract class ScrollerPresenter<TSharedViewSourceAndInitDataType>:
        ScrollerPresenter<TSharedViewSourceAndInitDataType, TSharedViewSourceAndInitDataType>
    {
    }

    public abstract class ScrollerPresenter<TViewSourceDataType, TViewInitDataType>:
        PresenterBehaviour,
        IScrollerPresenter<TViewSourceDataType, TViewInitDataType>
    {
        public abstract TViewInitDataType InitData { get; }
        protected abstract StateMachineEvents.Triggers BackTrigger { get; }
        protected abstract Predicate<TViewSourceDataType> InitialItemSelector { get; }
        protected abstract string InitializedFailedMessage { get; }

        /// <summary>
        /// Filled by the subclass in InitializeState; every index below points into this list.
        /// </summary>
        private readonly List<TViewSourceDataType> _sourceItems = new List<TViewSourceDataType>();
        private bool _wasTriggerBackDispatched;
        private int _currentIndex;

        public event Action<TViewInitDataType> Initialized;

        public IEnumerable<TViewSourceDataType> SourceItems
        {
            get { return _sourceItems; }
        }

        public int ItemsCount
        {
            get { return _sourceItems.Count; }
        }

        private bool IsSourceDataValid
        {
            get { return _sourceItems != null && _sourceItems.Count > 0; }
        }

        public TViewSourceDataType CurrentItem
        {
            get
            {
                // Returns the type's default when the list is empty or the index has run past its
                // end.
                return IsSourceDataValid && _currentIndex < _sourceItems.Count
                    ? _sourceItems[_currentIndex]
                    : default (TViewSourceDataType);
            }
        }

        public TViewSourceDataType PreviousItem
        {
            get
            {
                return IsSourceDataValid && PreviousIndex >= 0
                    ? _sourceItems[PreviousIndex]
                    : default (TViewSourceDataType);
            }
        }

        public TViewSourceDataType NextItem
        {
            get
            {
                return IsSourceDataValid && NextIndex < _sourceItems.Count
                    ? _sourceItems[NextIndex]
                    : default (TViewSourceDataType);
            }
        }

        public int CurrentIndex
        {
            get { return _currentIndex; }
        }

        public int PreviousIndex
        {
            // Wraps backwards: with 3 items, index 0 gives 2. On an empty list it gives -1, which
            // PreviousItem rejects.
            get { return _sourceItems == null ? -1 : _currentIndex - 1 < 0 ? _sourceItems.Count - 1 : _currentIndex - 1; }
        }

        public int NextIndex
        {
            // Wraps forwards: with 3 items, index 2 gives 0 and index 1 gives 2.
            get { return _sourceItems == null ? -1 : _currentIndex + 1 >= _sourceItems.Count ? 0 : _currentIndex + 1; }
        }

        protected abstract void FillSourceItemsList(List<TViewSourceDataType> sourceItems);

        protected void InitializeState()
        {
            FillSourceItemsList(_sourceItems);
            // FindIndex gives -1 when no item matches the selector.
            _currentIndex = _sourceItems.FindIndex(InitialItemSelector);
            // This also fails when nothing has subscribed to Initialized, so a view must subscribe
            // before this runs; failure logs InitializedFailedMessage and closes.
            if (CurrentIndex >= 0
                && Initialized != null)
            {
                PublishInitialized();
            }
            else
            {
                Log.Error(this, InitializedFailedMessage);
                Close();
            }
        }

        protected virtual void PublishInitialized()
        {
            Initialized.Call(InitData);
        }

        public virtual void StepToNextItem()
        {
            _currentIndex = NextIndex;
        }

        public virtual void StepToPreviousItem()
        {
            _currentIndex = PreviousIndex;
        }

        public void Close()
        {
            // The flag is never reset, so each instance dispatches BackTrigger at most once,
            // however often Close is called, including from a failed InitializeState.
            if (_wasTriggerBackDispatched)
            {
                return;
            }

            _wasTriggerBackDispatched = true;
            Dispatch(BackTrigger);
        }
    }
}
