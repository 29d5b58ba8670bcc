/*
 * An immutable state identified by a TStateEnum value, carrying an optional user-data type and
 * object that both default to null.
 */
#region

using System;

#endregion

namespace SelneTia.JalraTo.StateMachine.Impl
{
    public class State<TStateEnum> : IState<TStateEnum>
    {
        public State(TStateEnum state, Type userDataType = null, object userData = null)
        {
            Name = state;
            UserDataType = userDataType;
            UserData = userData;
        }

        public TStateEnum Name { get; private set; }

        public Type UserDataType { get; private set; }

        public object UserData { get; private set; }
    }
}
