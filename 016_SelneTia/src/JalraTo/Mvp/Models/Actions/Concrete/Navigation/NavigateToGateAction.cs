/*
 * Asks the base screen presenter to enter a gate and then completes at once. It passes a trigger,
 * the trigger to follow it, an optional payload and an optional exit-gate override. Subclasses can
 * use the protected constructor and write-only setters to fill these in later. The presenter must
 * be set before execution.
 */
using SelneTia.JalraTo.Mvp.Presenters;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation
{
    public class NavigateToGateAction : AbstractAction, IPresenterDependentAction
    {
        #region Fields

        private StateMachineEvents.Triggers _nextTrigger;
        private object _payload;

        private readonly int _priority;
        private StateMachineEvents.Triggers _trigger;
        private StateMachineEvents.Triggers? _overrideExitGateTrigger;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Leaves priority at 0, because the readonly field can only be set by the other
        /// constructor; subclasses supply the triggers and payload through the protected setters.
        /// </summary>
        protected NavigateToGateAction()
        {
        }

        /// <summary>
        /// A null overrideExitGateTrigger is passed to the presenter as is.
        /// </summary>
        public NavigateToGateAction(StateMachineEvents.Triggers trigger, StateMachineEvents.Triggers nextTrigger, int priority, object payload = null, StateMachineEvents.Triggers? overrideExitGateTrigger = null)
        {
            _trigger = trigger;
            _nextTrigger = nextTrigger;
            _priority = priority;
            _payload = payload;
            _overrideExitGateTrigger = overrideExitGateTrigger;
        }

        #endregion Constructors

        #region Properties

        public override int Priority
        {
            get
            {
                return _priority;
            }
        }

        public IBaseScreenPresenter BaseScreenPresenter { protected get; set; }

        protected StateMachineEvents.Triggers NextTrigger
        {
            set
            {
                _nextTrigger = value;
            }
        }

        protected object Payload
        {
            set
            {
                _payload = value;
            }
        }

        protected StateMachineEvents.Triggers Trigger
        {
            set
            {
                _trigger = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Completes right after handing off to the presenter, so the queue does not wait for the
        /// gate transition.
        /// </summary>
        public override void InternalExecute()
        {
            NavigateToGate();
            Complete();
        }

        /// <summary>
        /// Enters the gate without completing, so a subclass can decide when to call Complete.
        /// </summary>
        protected void NavigateToGate()
        {
            BaseScreenPresenter.EnterGateFromAction(_trigger, _nextTrigger, _payload, _overrideExitGateTrigger);
        }

        public override string ToString()
        {
            return string.Format("[Navigate to gate trigger={0} nextTrigger = {1} payload = {2} priority = {3}]", _trigger, _nextTrigger, _payload, _priority);
        }

        #endregion Methods
    }
}
