using SelneTia.Framework.Mvp;
using SelneTia.Framework.StateMachine;

namespace SelneTia.Framework.VisualStateMachine
{
    /// <summary>
    /// A simple base class for all gate chains. Make sure to keep it consistent or put extra stuff in each subclass
    /// </summary>
    public class GateNode : PresenterBehaviour, IEnterStateHandler, IInitializeStateHandler<GatePayload>
    {
        protected GatePayload _payload;

        public virtual void OnInitializeState(GatePayload payload)
        {
            _payload = payload;
        }

        /// <summary>
        /// With a payload the gate forwards at once to the stored next trigger; without one it
        /// leaves through its stored exit trigger.
        /// </summary>
        public virtual void OnEnterState()
        {
            if (_payload != null)
            {
                Dispatch(_payload.trigger, _payload.payload);
            }
            else
            {
                ExitGate();
            }
        }
    }

    public class GatePayload
    {
        public StateMachineEvents.Triggers trigger;
        public object payload;
    }
}
