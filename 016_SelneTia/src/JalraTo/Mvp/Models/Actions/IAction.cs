/*
 * A prioritized unit of work that Execute starts and Cancel stops; both of its events pass the
 * action itself to listeners.
 */
using System;

namespace SelneTia.JalraTo.Mvp.Models.Actions
{
    public interface IAction
    {
        int Priority { get; }

        bool IsPersistent { get; }

        bool IsExecuting { get; }

        event Action<IAction> OnCompleted;

        event Action<IAction> OnCancelled;

        void Execute();

        void Cancel();
    }
}
