/*
 * A state machine keyed by strings that uses BaseConnection. The constructor only forwards its
 * arguments.
 */
using System;

namespace SelneTia.JalraTo.StateMachine.Impl
{
    public class BaseStateMachine : StateMachine<string,string,BaseConnection>
    {
        public BaseStateMachine(string stateName, BaseState defaultState, Type userDataType) 
            : base(stateName, defaultState, userDataType) { }
    }
}
