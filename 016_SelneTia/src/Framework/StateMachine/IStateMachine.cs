/*
 * Declares a state machine that is itself an IState, so it can be used wherever a state is
 * expected. It holds connections between states that are added with string triggers, fires a typed
 * trigger with a payload, and exposes StateChanged with a connection and an object.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.Framework.StateMachine
{
	public interface IStateMachine<TStateEnum, TTriggerEnum, TConnection> : IState<TStateEnum>
	{
		event Action<TConnection, object> StateChanged;

		IEnumerable<TConnection> Connections { get; }

		IState<TStateEnum> CurrentState { get; }

		IState<TStateEnum> DefaultState { get; }

		void AddAnyStateConnection(IState<TStateEnum> to, string trigger, EventConnectionModel forwardModel, EventConnectionModel backwardModel);

		TConnection AddConnection(IState<TStateEnum> from, IState<TStateEnum> to, string trigger, EventConnectionModel model);

		IEnumerable<TConnection> FindConnectionsByTrigger(TTriggerEnum trigger);

		string Trigger(TTriggerEnum trigger, object payload);
	}
}
