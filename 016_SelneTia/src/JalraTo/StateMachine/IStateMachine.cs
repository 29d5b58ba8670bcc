/*
 * Generic state machine contract. States are named by an enum, changes are driven by trigger
 * values, and states are linked by connection objects carrying event models. Changes are reported
 * through StateChanged.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.JalraTo.StateMachine
{
    
    /// <summary>
    /// Extends IState, so a machine can itself be passed wherever a state is expected, including to
    /// AddConnection.
    /// </summary>
    public interface IStateMachine<TStateEnum, TTriggerEnum, TConnection> : IState<TStateEnum>
    {

		event Action<TConnection, Object> StateChanged;

        IEnumerable<TConnection> Connections { get; }
        IEnumerable<TConnection> FindConnectionsByTrigger(TTriggerEnum trigger);

		IState<TStateEnum> DefaultState { get; }
		IState<TStateEnum> CurrentState { get; }
		string Trigger(TTriggerEnum trigger, Object payload);

		void AddAnyStateConnection(IState<TStateEnum> to, string trigger, EventConnectionModel forwardModel, EventConnectionModel backwardModel);
		TConnection AddConnection(IState<TStateEnum> from, IState<TStateEnum> to, string trigger, EventConnectionModel model);

    }

	public interface IState<TStateEnum>
	{

		TStateEnum Name { get; }
		Type UserDataType { get; }
	}

}
