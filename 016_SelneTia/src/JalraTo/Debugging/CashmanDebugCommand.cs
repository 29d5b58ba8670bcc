/*
 * Base debug command that sends state machine triggers and back navigation to a Dispatcher found
 * in the scene. The Dispatcher is looked up with FindObjectOfType and cached in a static field
 * that all subclasses share.
 */
namespace SelneTia.JalraTo.Debugging
{
    using System;
    using Framework.Debugging;
    using UnityEngine;
    using VisualStateMachine;

    public class CashmanDebugCommand : DebugCommand
    {
        private static Dispatcher dispatcherCache;
        
        protected void Dispatch(StateMachineEvents.Triggers trigger, object payload = null)
        {
            Dispatcher.Dispatch(trigger, payload);
        }

        protected void Back<TTrigger>() where TTrigger: struct, IConvertible
        {
            Dispatcher.Back<TTrigger>();
        }

        protected Dispatcher Dispatcher
        {
            get
            {
                // Unity's null check also treats a destroyed Dispatcher as null, so the search
                // reruns after a scene change. If none exists, the result is null and the calls
                // above throw.
                if (dispatcherCache == null)
                {
                    dispatcherCache = UnityEngine.Object.FindObjectOfType<Dispatcher>();
                }
                return dispatcherCache;
            }
        }
    }
}
