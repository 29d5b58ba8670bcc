/*
 * State machine with string states, string triggers and BaseConnection links; the constructor only
 * forwards to the base.
 */
using System;

namespace SelneTia.Framework.StateMachine.Impl
{
    public class BaseStateMachine : StateMachine<string, string, BaseConnection>
    {
        public BaseStateMachine(string stateName, BaseState defaultState, Type userDataType) : base(stateName, defaultState, userDataType)
        {
        }
    }
}
