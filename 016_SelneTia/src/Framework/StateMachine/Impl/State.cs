/*
 * Pairs a state value with an optional data type and data object. All three are set in the
 * constructor and can't be changed from outside the class afterwards.
 */
using System;

namespace SelneTia.Framework.StateMachine.Impl
{
	public class State<TStateEnum> : IState<TStateEnum>
	{
		public State (TStateEnum state, Type userDataType = null, object userData = null)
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
