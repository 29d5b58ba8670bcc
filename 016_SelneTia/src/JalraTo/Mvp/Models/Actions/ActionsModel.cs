/*
 * Wraps one auto-executing priority queue and decides when it may run. A bitmask of
 * ActionsQueueDisabledFlag values pauses the queue while any flag is set and resumes it once all
 * are cleared. The model starts with LeftPermitActionsPresenter set, so queued actions wait until
 * that flag is cleared. AddActionUnique keeps one pending action per id. The other members forward
 * priority suppression, filters, purging and the screen presenter to the queue.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Queues;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.Actions
{
    public class ActionsModel : Framework.Mvp.Model, IActionsModel
    {
        private readonly ISuppressableActionQueue _actionsQueue = new PriorityActionQueue("Main Queue", 0);
        private readonly ActionsQueueDisabledBitMask _actionsQueueDisabledBitMask = new ActionsQueueDisabledBitMask();

        /// <summary>
        /// Every defined flag is read once here, and EvaluateIfEnabled tests each one against the
        /// mask.
        /// </summary>
        private readonly ActionsQueueDisabledFlag[] _allDisabledFlags =
            (ActionsQueueDisabledFlag[]) Enum.GetValues(typeof(ActionsQueueDisabledFlag));

        private bool _isEnabled = true;

        /// <summary>
        /// The id list and the dictionary together track pending unique actions. An id is freed
        /// when its action completes or is cancelled.
        /// </summary>
        private List<string> _uniqueActionIds = new List<string>();
        private Dictionary<IAction, string> _uniqueActions = new Dictionary<IAction, string>();

        public ActionsModel()
        {
            // This runs while _isEnabled is still true, so it pauses the queue before AutoExecute
            // is switched on.
            SetDisabledFlag(ActionsQueueDisabledFlag.LeftPermitActionsPresenter);

            _actionsQueue.AutoExecute = true;
        }

        protected override void Initialize()
        {
            _actionsQueue.Locator = ModelLocator;
            base.Initialize();
        }

        public void AddActionUnique(IAction action, string id)
        {
            // A second call with an id that is still pending is dropped without queuing. Adding
            // the same action instance under two ids makes Dictionary.Add throw.
            if (!_uniqueActionIds.Contains(id))
            {
                _uniqueActionIds.Add(id);
                _uniqueActions.Add(action, id);
                action.OnCompleted += OnUniqueActionCompletedOrCancelled;
                action.OnCancelled += OnUniqueActionCompletedOrCancelled;
                AddAction(action);
            }
        }

        private void OnUniqueActionCompletedOrCancelled(IAction action)
        {
            action.OnCompleted -= OnUniqueActionCompletedOrCancelled;
            action.OnCancelled -= OnUniqueActionCompletedOrCancelled;
            // The id is looked up by action, so both collections are cleaned and the id can be
            // used again.
            var id = _uniqueActions[action];
            _uniqueActions.Remove(action);
            _uniqueActionIds.Remove(id);
        }

        public void AddAction(IAction action)
        {
            _actionsQueue.AddAction(action);
        }

        public void PurgeQueue()
        {
            _actionsQueue.Purge();
        }

        public void SetDisabledFlag(ActionsQueueDisabledFlag flag)
        {
            _actionsQueueDisabledBitMask.Set(flag);
            EvaluateIfEnabled();
        }

        public void ClearDisabledFlags(params ActionsQueueDisabledFlag[] flags)
        {
            foreach (var flag in flags)
            {
                _actionsQueueDisabledBitMask.Clear(flag);
            }

            EvaluateIfEnabled();
        }

        public void ClearDisabledFlag(ActionsQueueDisabledFlag flag)
        {
            _actionsQueueDisabledBitMask.Clear(flag);
            EvaluateIfEnabled();
        }

        public void SuppressPriority(int priority)
        {
            _actionsQueue.SuppresssPriority(priority);
        }

        public void UnsuppressPriority(int priority)
        {
            _actionsQueue.UnsuppressPriority(priority);
        }

        public void SetFilter(IPriorityQueueFilter filter)
        {
            _actionsQueue.SetFilter(filter);
        }

        public void ClearFilter()
        {
            _actionsQueue.ClearFilter();
        }

        private void EvaluateIfEnabled()
        {
            // With only LeftPermitActionsPresenter set, the loop finds it and the queue stays
            // paused. Once it is cleared no flag remains, so the queue resumes.
            var actionsQueueEnabled = true;
            foreach (var disabledFlag in _allDisabledFlags)
            {
                if (_actionsQueueDisabledBitMask.Has(disabledFlag))
                {
                    actionsQueueEnabled = false;
                    break;
                }
            }

            // _isEnabled caches the last result, so Pause or Resume is called only when the
            // enabled state flips. The Paused checks skip the call when the queue is already in
            // that state.
            if (_isEnabled == actionsQueueEnabled) return;

            _isEnabled = actionsQueueEnabled;

            if (actionsQueueEnabled && _actionsQueue.Paused)
            {
                _actionsQueue.Resume();
            }
            else if (!actionsQueueEnabled && !_actionsQueue.Paused)
            {
                _actionsQueue.Pause();
            }
        }

        public void RegisterScreenPresenter(IBaseScreenPresenter baseScreenPresenter)
        {
            _actionsQueue.BaseScreenPresenter = baseScreenPresenter;
        }

        public void UnregisterScreenPresenter(IBaseScreenPresenter baseScreenPresenter)
        {
            // Clears the current presenter whatever argument is passed.
            _actionsQueue.BaseScreenPresenter = null;
        }
    }
}
