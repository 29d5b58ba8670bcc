/*
 * Runs queued actions one at a time. AddAction decorates each action with the queue's presenter
 * and locator, stores it under a priority key and, with AutoExecute on, starts it when idle. Each
 * start goes through CanExecuteNextAction, which first cancels head actions rejected by an
 * optional filter. ExecuteNextAction then holds back a head action whose priority is at or below
 * the lowest suppressed value. When the current action completes or is cancelled, the queue frees
 * the current slot, pulls the next action and raises its own OnCompleted once it runs dry.
 */
using SelneTia.JalraTo.Actions;
using SelneTia.JalraTo.Core;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp;

using System.Collections.Generic;
using ActionCollection = SelneTia.JalraTo.Core.PriorityQueue<int, SelneTia.JalraTo.Mvp.Models.Actions.IAction>;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Queues
{
    /// <summary>
    /// Compares in reverse of natural order: Compare(5, 3) returns -2, so 5 sorts before 3.
    /// </summary>
    internal class ActionPriorityComparer : Comparer<int>
    {

        #region Overrides of Comparer<int>

        public override int Compare(int x, int y)
        {
            return y - x;
        }

        #endregion
    }

    public class PriorityActionQueue : ISuppressableActionQueue
    {
        #region Fields

        /// <summary>
        /// Suppressed priorities, kept sorted ascending with no duplicates, so index 0 is always
        /// the lowest one.
        /// </summary>
        private readonly List<int> _sortedSuppressedPriorities = new List<int>();
        private readonly string _id;

        /// <summary>
        /// The key is the action's priority at insertion, or a subclass's own key when InsertAction
        /// is overridden.
        /// </summary>
        protected ActionCollection ActionsQueue = new ActionCollection(int.MaxValue, new ActionPriorityComparer());
        /// <summary>
        /// The running action, or null when idle; IsExecuting and the start checks read it.
        /// </summary>
        private IAction _currentAction;
        private IModelLocator _locator;
        private IBaseScreenPresenter _baseScreenPresenter;
        private IPriorityQueueFilter _filter;

        #endregion Fields

        #region Constructors

        public PriorityActionQueue(string id, int priority = 0)
        {
            _id = id;
            Priority = priority;
        }

        #endregion Constructors

        #region Events

        public event System.Action<IAction> OnCompleted;

        public event System.Action<IAction> OnCancelled;

        #endregion Events

        #region Properties

        public int Priority { get; private set; }

        public bool AutoExecute { get; set; }

        public virtual bool IsPersistent { get { return false; } }

        public virtual IModelLocator Locator
        {
            protected get
            {
                return _locator;
            }
            set
            {
                // Setting the locator or the presenter re-decorates every waiting action, so
                // actions added before these dependencies arrived still receive them.
                _locator = value;
                DecorateAll();
            }
        }

        public IBaseScreenPresenter BaseScreenPresenter
        {
            protected get
            {
                return _baseScreenPresenter;
            }
            set
            {
                _baseScreenPresenter = value;
                DecorateAll();
            }
        }

        public bool Paused { get; private set; }

        public bool IsExecuting
        {
            get
            {
                return _currentAction != null;
            }
        }

        #endregion Properties

        #region Methods

        public void AddAction(IAction action)
        {
            // Decorating before insertion gives the action its dependencies before it can start.
            ActionUtil.Decorate(action, BaseScreenPresenter, Locator);
            InsertAction(action);
            // Only cancellation is watched while an action waits, so an action that cancels itself
            // is removed; completion is hooked only when it becomes current.
            action.OnCancelled += OnActionCancelled;

            // A child queue added while this queue is paused and idle is paused too;
            // ExecuteNextAction later resumes it instead of executing it.
            if (_currentAction == null && action is IActionQueue && Paused)
            {
                ((IActionQueue)action).Pause();
            }

            // With AutoExecute on, adding to an idle, unpaused queue starts it at once; otherwise
            // someone must call Execute.
            if (AutoExecute && !IsExecuting && !Paused)
            {
                Execute();
            }
        }

        protected virtual void InsertAction(IAction action)
        {
            ActionsQueue.Add(new KeyValuePair<int, IAction>(action.Priority, action));
        }

        /// <summary>
        /// Starts the next action if one can run. An empty, idle, unpaused queue raises OnCompleted
        /// right away, so executing an empty queue finishes it immediately.
        /// </summary>
        public virtual void Execute()
        {
            if (CanExecuteNextAction())
            {
                ExecuteNextAction();
            }
            else if (ActionsQueue.Count == 0 && !IsExecuting && !Paused)
            {
                OnCompleted.Call(this);
            }
        }

        /// <summary>
        /// Waiting actions are only dequeued and unhooked, not cancelled. The current action is
        /// unhooked and the slot cleared before current.Cancel(), so its cancel event does not pull
        /// the next action.
        /// </summary>
        public void Cancel()
        {
            while (ActionsQueue.Count > 0)
            {
                ActionsQueue.Dequeue().Value.OnCancelled -= OnActionCancelled;
            }

            if (_currentAction != null)
            {
                var current = _currentAction;
                current.OnCompleted -= OnCurrentActionCompleted;
                current.OnCancelled -= OnActionCancelled;
                _currentAction = null;
                current.Cancel();
            }

            OnCancelled.Call(this);
        }

        /// <summary>
        /// Pausing twice throws. Pause stops new actions from starting but lets a plain running
        /// action finish; only a current child queue is paused along with it.
        /// </summary>
        public void Pause()
        {
            if (Paused)
            {
                throw new System.Exception("ActionsQueue was already paused");
            }
            Paused = true;

            if (IsExecuting && _currentAction is IActionQueue)
            {
                ((IActionQueue)_currentAction).Pause();
            }
        }

        /// <summary>
        /// Resuming when not paused throws. A current child queue is resumed to continue its chain;
        /// with nothing running, Execute starts the next action or raises OnCompleted if the queue
        /// is empty.
        /// </summary>
        public void Resume()
        {
            if (!Paused)
            {
                throw new System.Exception("ActionsQueue was not paused");
            }
            Paused = false;

            if (_currentAction is IActionQueue)
            {
                ((IActionQueue)_currentAction).Resume();
            }
            else if (!IsExecuting)
            {
                Execute();
            }
        }

        /// <summary>
        /// Removes waiting actions except persistent ones and clears all suppressions. A
        /// non-persistent current action is cancelled while still hooked, so OnActionCancelled
        /// frees the slot and moves on to the next remaining action.
        /// </summary>
        public void Purge()
        {
            ActionsQueue.FindAndRemove(priorityActionPair => priorityActionPair.Value != _currentAction && !priorityActionPair.Value.IsPersistent);
            _sortedSuppressedPriorities.Clear();

            if (_currentAction != null && !_currentAction.IsPersistent)
            {
                _currentAction.Cancel();
            }
        }

        public int Count
        {
            get
            {
                return ActionsQueue.Count;
            }
        }

        #endregion Methods

        #region Object overrides

        public override string ToString()
        {
            return string.Format("[ActionsQueue id = {0} priority = {1} AutoExecute = {2}, ActionsCollection = {3}", _id, Priority, AutoExecute, ActionsQueue);
        }

        #endregion OVERRIDES

        #region Private Methods

        private void ExecuteNextAction()
        {
            if (ActionsQueue.Count > 0)
            {
                var priorityOfActionsToExecute = SuppressedPriority;
                // Example: with suppressions {3, 7} the lowest is 3, so a head action of priority
                // 3 waits and one of priority 4 runs. The check uses the action's own Priority,
                // not its queue key.
                if (priorityOfActionsToExecute != null && ActionsQueue.PeekValue().Priority <= priorityOfActionsToExecute)
                {
                    return;
                }
            }


            // Only reached through CanExecuteNextAction, which guarantees the queue is non-empty
            // here.
            _currentAction = ActionsQueue.DequeueValue();
            _currentAction.OnCompleted += OnCurrentActionCompleted;

            if (_currentAction is IActionQueue)
            {
                var actionQueue = _currentAction as IActionQueue;
                // A child queue that was paused is resumed instead of executed, and its Resume is
                // left to start it.
                if (actionQueue.Paused)
                {
                    actionQueue.Resume();
                    return;
                }
            }

            Log.Debug(this, "Executing Action: " + _currentAction);
            _currentAction.Execute();
        }

        /// <summary>
        /// Handles cancellation from any action of this queue: it removes the action if it is still
        /// waiting, and if it was the current one it frees the slot and advances.
        /// </summary>
        private void OnActionCancelled(IAction action)
        {
            ActionsQueue.FindAndRemove(priorityActionPair => priorityActionPair.Value == action);
            action.OnCancelled -= OnActionCancelled;

            if (_currentAction == action)
            {
                action.OnCompleted -= OnCurrentActionCompleted;
                _currentAction = null;
                ExecuteNextOrComplete();
            }
        }

        private void OnCurrentActionCompleted(IAction action)
        {
            // Both handlers are removed so that a later event from the finished action cannot
            // affect the queue.
            _currentAction.OnCompleted -= OnCurrentActionCompleted;
            _currentAction.OnCancelled -= OnActionCancelled;

            _currentAction = null;
            ExecuteNextOrComplete();
        }

        /// <summary>
        /// Raises completion whenever the queue is empty, paused or not. If actions remain but
        /// ExecuteNextAction holds them back for suppression, nothing happens until
        /// UnsuppressPriority.
        /// </summary>
        private void ExecuteNextOrComplete()
        {
            if (CanExecuteNextAction())
            {
                ExecuteNextAction();
            }
            else if (ActionsQueue.Count == 0) // Handle the situation when the queue just gets empty.
            {
                OnCompleted.Call(this);
            }
        }

        private void DecorateAll()
        {
            foreach (var action in ActionsQueue)
            {
                ActionUtil.Decorate(action.Value, _baseScreenPresenter, Locator);
            }
        }

        #endregion

        #region SuppressablePriority

        public int? SuppressedPriority
        {
            get
            {
                // The lowest suppressed priority, or null when none is suppressed.
                return _sortedSuppressedPriorities.Count > 0 ? _sortedSuppressedPriorities[0] : (int?)null;
            }
        }

        /// <summary>
        /// Suppressing does not stop a running action; it only holds back later starts. Adding a
        /// value already present only logs it with a stack trace.
        /// </summary>
        public void SuppresssPriority(int priority)
        {
            if (!_sortedSuppressedPriorities.Contains(priority))
            {
                _sortedSuppressedPriorities.Add(priority);
                _sortedSuppressedPriorities.Sort();

                return;
            }

            Log.Debug(this, "Priority with value {0} is already suppressed\n{1}", priority, UnityEngine.StackTraceUtility.ExtractStackTrace());
        }

        /// <summary>
        /// Removing a suppression may unblock the head action, so the queue tries to start it at
        /// once; removing a value that is not present only logs it.
        /// </summary>
        public void UnsuppressPriority(int priority)
        {
            if (_sortedSuppressedPriorities.Contains(priority))
            {
                _sortedSuppressedPriorities.Remove(priority);

                if (CanExecuteNextAction())
                {
                    ExecuteNextAction();
                }

                return;
            }

            Log.Debug(this, "No priority with value {0} is currenlty suppressed\n{1}", priority, UnityEngine.StackTraceUtility.ExtractStackTrace());
        }

        #region IPriorityFilterActionQueue

        /// <summary>
        /// The filter takes effect the next time the queue checks for a start, not when it is set.
        /// </summary>
        public void SetFilter(IPriorityQueueFilter filter)
        {
            _filter = filter;
        }

        public void ClearFilter()
        {
            _filter = null;
        }

        private bool CanExecuteNextAction()
        {
            // The filter runs as a side effect, so each start check may cancel rejected head
            // actions.
            DequeueFilteredActions();
            return _currentAction == null && ActionsQueue.Count > 0 && !Paused;
        }

        /// <summary>
        /// Only the front is checked: rejected actions are dequeued and cancelled until an allowed
        /// key reaches the head, and entries behind it stay unchecked. They are already dequeued,
        /// so their cancel event finds nothing to remove.
        /// </summary>
        private void DequeueFilteredActions()
        {
            if(_filter == null)
            {
                return;
            }
            while(ActionsQueue.Count > 0 && !_filter.IsAllowed(ActionsQueue.Peek().Key))
            {
                var pair = ActionsQueue.Dequeue();
                pair.Value.Cancel();
            }
        }

        #endregion

        #endregion

    }
}
