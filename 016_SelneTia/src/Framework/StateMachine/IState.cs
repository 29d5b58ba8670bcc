/*
 * Declares a state by its enum name and the Type of its user data.
 */
using System;

namespace SelneTia.Framework.StateMachine
{
	public interface IState<TStateEnum>
	{
		TStateEnum Name { get; }

		Type UserDataType { get; }
	}
}
