/*
 * Fires a state-machine trigger with an optional payload through the base screen presenter and
 * completes immediately. The bonus and jackpot actions reuse it after their own checks.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Mvp;

using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation
{
    public class NavigateToStateAction : AbstractAction, IPresenterDependentAction
    {
        private readonly object _payload;
        private readonly int _priority;
        private readonly StateMachineEvents.Triggers _trigger;

        public NavigateToStateAction(StateMachineEvents.Triggers trigger, int priority, object payload = null)
        {
            _trigger = trigger;
            _priority = priority;
            _payload = payload;
        }

        /// <summary>
        /// Injected from outside before execution; if it is still null, InternalExecute throws a
        /// NullReferenceException.
        /// </summary>
        public IBaseScreenPresenter BaseScreenPresenter { private get; set; }

        public override int Priority
        {
            get
            {
                return _priority;
            }
        }

        public override void InternalExecute()
        {
            // Completion follows the call directly, so the queue does not wait for the state
            // change to finish.
            BaseScreenPresenter.EnterStateFromAction(_trigger, _payload);
            Complete();
        }

        public override string ToString()
        {
            return string.Format("[Navigate to trigger= {0} payload = {1}]", _trigger, _payload);
        }
    }
}
