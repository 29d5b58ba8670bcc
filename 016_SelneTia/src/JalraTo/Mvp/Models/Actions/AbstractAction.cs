/*
 * Base for queued actions: Execute flags the action as executing and runs the subclass's
 * InternalExecute, which ends later through Complete, or from outside through Cancel. Each end
 * clears IsExecuting and raises its event through the Call extension, and repeat calls of either
 * one return without raising it again. Priority and InternalExecute come from subclasses, and
 * IsPersistent defaults to false.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Actions;

namespace SelneTia.JalraTo.Mvp.Models.Actions
{
    public abstract class AbstractAction : IAction
    {        
        private bool _cancelled;
        private bool _completed;
        
        public abstract int Priority { get; }
        
        public abstract void InternalExecute();

        protected AbstractAction()
        {           
            IsExecuting = false;
        }

        public event Action<IAction> OnCompleted;

        public event Action<IAction> OnCancelled;

        public bool IsExecuting { get; private set; }

        public virtual bool IsPersistent { get { return false; } }

        public void Execute()
        {
            IsExecuting = true;
            InternalExecute();
        }

        public void Cancel()
        {
            if (_cancelled)
                return;
            
            IsExecuting = false;
            _cancelled = true;
            OnCancelled.Call(this);
        }

        protected void Complete()
        {
            // Completion and cancellation exclude each other one way: once cancelled, a later
            // Complete throws instead of raising OnCompleted.
            if (_cancelled)
            {
                throw new Exception("Tried to complete cancelled aciton");
            }
            
            if (_completed)
                return;
            
            IsExecuting = false;
            _completed = true;
            OnCompleted.Call(this);
        }
    }
}
