/*
 * A gate state presenter that passes straight through. Entering with a GatePayload clears it and
 * dispatches the wrapped trigger and payload; entering with any other payload, or none, leaves the
 * gate with that payload. So EnterGate first runs its next trigger, and a later return to the gate
 * takes its exit route.
 */
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.StateMachine.Impl;

using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.JalraTo.VisualStateMachine
{
    public class GateNode : PresenterBehaviour, IInitializeStateHandler<object>, IEnterStateHandler
    {
        protected object _payload;

        public virtual void OnInitializeState(object payload)
        {
            Log.Debug(this, "GateNode > OnInitializeState");
            // Core only calls this when a payload exists, so an entry without payload leaves the
            // previous value in place.
            _payload = payload;
        }

        public virtual void OnEnterState()
        {
            Log.Debug(this, "GateNode > OnEnterState");
            if (_payload.Is<GatePayload>())
            {
                Log.Debug(this, "GateNode > OnEnterState > dispatch");
                var gatePayload = _payload as GatePayload;
                // Cleared before dispatching, so a later entry with no new payload takes the exit
                // path with null instead of repeating the inner trigger.
                _payload = null;
                Dispatch(gatePayload.trigger, gatePayload.payload);
            }
            else if (_payload != null)
            {
                Log.Debug(this, "GateNode > OnEnterState > payload");
                ExitGate(_payload);
            }
            else
            {
                Log.Debug(this, "GateNode > OnEnterState > exitgate");
                ExitGate(null);
            }
        }
    }

    public class GatePayload
    {
        /// <summary>
        /// The trigger dispatched on entering the gate, with the payload to send along with it.
        /// </summary>
        public StateMachineEvents.Triggers trigger;
        public object payload;
    }
}
