using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.StateMachine;
using UnityEngine;

namespace SelneTia.Framework.VisualStateMachine
{
    [RequireComponent(typeof(VisualStateMachineBehaviour))]
    public class Dispatcher : MonoBehaviour
    {
        private VisualStateMachineBehaviour _stateMachine;
        /// <summary>
        /// Holds back triggers returned by the state machine; Back pops one, so repeated Back calls
        /// retrace the path.
        /// </summary>
        private Stack<string> _backTriggersStack;
        private readonly Dictionary<string, string> _gateExitTriggers = new Dictionary<string, string>();

        private void Awake()
        {
            _backTriggersStack = new Stack<string>();
            _stateMachine = GetComponent<VisualStateMachineBehaviour>();
        }

        public void Dispatch<TTrigger>(TTrigger trigger, object payload = null) where TTrigger : struct, System.IConvertible
        {
            var lastTrigger = _stateMachine.Trigger(trigger, payload);
            // All forward triggers clear the back triggers
            if (lastTrigger == null)
            {
                _backTriggersStack.Clear();
            }
            else
            {
                // Back triggers add to the back triggers stack
                _backTriggersStack.Push(lastTrigger);    
            }
        }
        

        /// <summary>
        /// Go back to the state you arrived from last.
        /// </summary>
        public void Back<TTrigger>() where TTrigger : struct, System.IConvertible
        {
            if (_backTriggersStack.Count == 0)
            {
                Log.Warn(_stateMachine.CurrentState.Name, "_backTriggersStack is empty; you can't go back.");
                return;
            }
            var trigger = (TTrigger)System.Enum.Parse(typeof (TTrigger), _backTriggersStack.Pop());
            _stateMachine.Trigger(trigger);
        }

        /// <summary>
        /// Gate is a one-way street: you enter it and can leave in only one way
        /// </summary>
        public void EnterGate(StateMachineEvents.Triggers trigger,
            StateMachineEvents.Triggers nextTrigger, object payload = null)
        {
            // The gate state receives the next trigger and payload, and GateNode dispatches them
            // on entry.
            var gatePayload = new GatePayload { trigger = nextTrigger, payload = payload };
            var exitTrigger = _stateMachine.Trigger(trigger, gatePayload);
            var gateName = _stateMachine.CurrentState.Name;
            Log.Info(this, "Storing exit trigger {0} for gate {1}", exitTrigger, gateName);
            // The exit trigger is stored per gate state name, so entering the same gate again
            // replaces it.
            _gateExitTriggers[gateName] = exitTrigger;
        }

        public void ExitGate()
        {
            var gateName = _stateMachine.CurrentState.Name;
            string pair;
            if (_gateExitTriggers.TryGetValue(gateName, out pair) && pair != null)
            {
                var exitTrigger = (StateMachineEvents.Triggers)System.Enum.Parse(typeof(StateMachineEvents.Triggers),
                    pair);
                _stateMachine.Trigger(exitTrigger);
                // The key is kept with a null value, so a second ExitGate finds no stored exit
                // trigger and logs the error.
                _gateExitTriggers[gateName] = null;
            }
            else
            {
                Log.Error(this, "This gate does not have an exit trigger stored. " +
                                "Did you call ExitGate() without first calling EnterGate()?");
            }
        }
    }
}
