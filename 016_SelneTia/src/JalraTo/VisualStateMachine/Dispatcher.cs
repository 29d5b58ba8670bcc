/*
 * Wraps the state machine's Trigger with a back history and with gates. Dispatch pushes the back
 * trigger name that Trigger returns, or clears the history when it returns null; Back pops the
 * latest name, parses it into the caller's enum and fires it. EnterGate fires a trigger carrying a
 * GatePayload and stores, under the gate state's name, the trigger that will leave it, and
 * ExitGate fires that stored trigger. Awake must run before any call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine
{
    [RequireComponent(typeof(VisualStateMachineBehaviour))]
    public class Dispatcher : MonoBehaviour
    {
        private VisualStateMachineBehaviour _stateMachine;
        private Stack<string> _backTriggersStack;
        private Dictionary<string, string> _gateExitTriggers = new Dictionary<string, string> ();

        private void Awake()
        {
            _backTriggersStack = new Stack<string>();
            _stateMachine = GetComponent<VisualStateMachineBehaviour>();
        }

        public void Dispatch<TTrigger>(TTrigger trigger, object payload = null) where TTrigger : struct, IConvertible
        {
            // A null back trigger clears the whole history, so Back can never step across a
            // transition that has no way back.
            var backTrigger = _stateMachine.Trigger(trigger, payload);
            if (backTrigger == null)
                _backTriggersStack.Clear();
            else
                _backTriggersStack.Push(backTrigger);
        }
        public void Back<TTrigger>() where TTrigger : struct, IConvertible
        {
            if (_backTriggersStack.Count == 0)
            {
                Log.Warn(_stateMachine.CurrentState.Name, "_backTriggersStack is empty; you can't go back.");
                return;
            }

            // The name is popped before parsing, so a name missing from TTrigger makes Enum.Parse
            // throw with the entry already gone.
            var backTrigger = (TTrigger)Enum.Parse(typeof(TTrigger), _backTriggersStack.Pop());
            // The result of Trigger is not pushed, so stepping back adds no new history.
            _stateMachine.Trigger(backTrigger);
        }

        public void EnterGate(StateMachineEvents.Triggers trigger, StateMachineEvents.Triggers nextTrigger, object payload = null, StateMachineEvents.Triggers? overrideExitGateTrigger = null)
        {
            var gatePayload = new GatePayload { trigger = nextTrigger, payload = payload };
            // The back trigger returned here becomes the gate's exit trigger unless an override is
            // given; for example, an override of ToLobby is stored as the string "ToLobby".
            var gateExitTrigger = _stateMachine.Trigger(trigger, gatePayload);
            if (overrideExitGateTrigger != null)
            {
                gateExitTrigger = overrideExitGateTrigger.Value.ToString();
            }

            // Read after Trigger, so this is the name of the gate state just entered.
            var currentGate = _stateMachine.CurrentState.Name;
            Log.Info(this, "Storing exit trigger {0} for gate {1}", gateExitTrigger, currentGate);
            // Keyed by gate name, so entering the same gate again replaces its stored exit
            // trigger.
            _gateExitTriggers[currentGate] = gateExitTrigger;
        }
        public void ExitGate(object payload = null)
        {
            var currentGate = _stateMachine.CurrentState.Name;
            
            string exitTriggerString;
            // A null entry is treated like a missing one.
            if (_gateExitTriggers.TryGetValue(currentGate, out exitTriggerString) && exitTriggerString != null)
            {
                StateMachineEvents.Triggers exitTrigger = (StateMachineEvents.Triggers)Enum.Parse(typeof(StateMachineEvents.Triggers), exitTriggerString); 
                // The steps taken inside the gate can't be stepped back once it is left: its own
                // way back would enter it again with no payload.
                _backTriggersStack.Clear();
                _stateMachine.Trigger(exitTrigger, payload);

                // The entry is set to null rather than removed, so a second ExitGate finds no
                // stored exit trigger and logs an error.
                _gateExitTriggers[currentGate] = null;
            }
            else
            {
                Log.Error(this, "This gate does not have an exit trigger stored. Did you call ExitGate() without first calling EnterGate()?");
            }
            
        }

    }
}
