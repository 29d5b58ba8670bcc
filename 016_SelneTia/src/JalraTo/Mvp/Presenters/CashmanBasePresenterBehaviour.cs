/*
 * Tracks promises that must not outlive the current state and aborts them when the state exits. A
 * promise added through AddAbortPromiseOnExit removes itself from the list once it settles, so an
 * exit aborts only those still pending.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.JalraTo.StateMachine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class CashmanBasePresenterBehaviour : PresenterBehaviour, IExitStateHandler
    {
        private readonly List<IPromise> _onExitStateAbortablePromises = new List<IPromise>();

        protected void AddAbortPromiseOnExit(IPromise promise)
        {
            _onExitStateAbortablePromises.Add(promise);
            promise.Finally(() => RemovePromiseFromList(promise));
        }
        
        protected void AbortAllPromise()
        {
            _onExitStateAbortablePromises.ForEach(AbortPromise);
            // The list is emptied in one step after the loop, rather than relying on each
            // promise's Finally removal.
            _onExitStateAbortablePromises.Clear();
        }
        
        private void AbortPromise(IPromise promise)
        {
            promise.RemoveAllListeners();
            promise.Abort();
        }

        private void RemovePromiseFromList(IPromise promise)
        {
            _onExitStateAbortablePromises.Remove(promise);
        }

        public virtual void OnExitState()
        {
            AbortAllPromise();
        }
    }
}
