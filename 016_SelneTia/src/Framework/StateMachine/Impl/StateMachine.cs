/*
 * Keeps a list of directed connections between states, plus a current state that moves when
 * triggers fire. Connections are built first. AddConnection adds them one at a time.
 * AddAnyStateConnection makes one target reachable from every known state and adds a back
 * connection for each source. After AddAnyStateConnection has run, further AddConnection calls are
 * logged as errors. Trigger moves CurrentState along the single matching connection from it, then
 * looks up the trigger of the reverse connection. It then raises StateChanged with the connection
 * and payload, and returns that back trigger.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.SerializedObject;

namespace SelneTia.Framework.StateMachine.Impl
{
	public class StateMachine<TStateEnum, TTriggerEnum,TConnection> : IState<TStateEnum>, IStateMachine<TStateEnum, TTriggerEnum, TConnection> where TConnection : Connection<TStateEnum, TTriggerEnum>, new()
	{
		private const string BackTriggerPrefix = "BackTo";

		public StateMachine(TStateEnum name, IState<TStateEnum> defaultState, Type userDataType)
		{
			if (typeof(TStateEnum).IsEnum && typeof(TTriggerEnum).IsEnum && typeof(TStateEnum) == typeof(TTriggerEnum))
			{
				Log.Error(this, "You must use different enums for States and Triggers");
			}

			Name			= name;
			UserDataType	= userDataType;
			DefaultState	= defaultState;
			// In this class only FindUniqueConnection moves CurrentState after this point.
			CurrentState	= DefaultState;
			
			// Loaded once per machine. Its EnableVsmDump flag decides whether skipped connections
			// are logged.
			_vsmSettings = VsmSettings.LoadFromResources();
		}

		private List<TConnection> _connections						= new List<TConnection>();
		private List<IState<TStateEnum>> _states					= new List<IState<TStateEnum>>();
		private VsmSettings _vsmSettings;
		/// <summary>
		/// Marks that AddAnyStateConnection has finished. AddConnection logs an error while it is
		/// true.
		/// </summary>
		private bool _anyStateAdded { get; set; }

		public IEnumerable<TConnection> Connections 				{ get { return _connections.AsEnumerable(); } private set {} }
		public IEnumerable<IState<TStateEnum>> States 				{ get { return _states.AsEnumerable(); } private set {} }
		
		public IState<TStateEnum> CurrentState 						{ get; protected set; }
		public IState<TStateEnum> DefaultState 						{ get; protected set; }

		public TStateEnum Name 										{ get; private set; }
		public Type UserDataType 									{ get; private set; }

		public event Action<TConnection, object> StateChanged;

		public void AddAnyStateConnection (IState<TStateEnum> toState, string trigger, EventConnectionModel forwardModel, EventConnectionModel backwardModel)
		{
			if (toState == null)
			{
				Log.Error(this, "You must specify TO state");
			}
			
			// Cleared so that the AddConnection calls inside this method don't trip their own
			// guard.
			_anyStateAdded = false;
			
			if (!_states.Contains(toState))
			{
				_states.Add(toState);
			}

			// toState was added above and every fromState comes from _states, so AddConnection
			// never grows _states during this loop. Growing a List while enumerating it would
			// throw.
			foreach (IState<TStateEnum> fromState in _states)
			{
				if (fromState != toState)
				{
					//Forward connection
					var forwardConnection	= _connections.Find(connection => connection.From == fromState && connection.Trigger == trigger);
					// A forward edge is skipped when fromState already has any outgoing connection
					// with the same trigger, even one that leads elsewhere.
					if (forwardConnection == null)
					{
						AddConnection(fromState, toState, trigger, forwardModel);	
					}
					else if (this._vsmSettings.EnableVsmDump)
					{
						Log.Warn(this, string.Format("ForwardConnection exist ({0}), skipping ({1} To {2})", forwardConnection.ToString(), fromState.Name, toState.Name));
					}
					
					//Back connection
					if (backwardModel == null)
					{
						// A single default model is created and shared by all back connections
						// made in this call.
						backwardModel	= new EventConnectionModel();
					}
					// The back edge is skipped when toState already has an outgoing connection
					// with the forward trigger.
					var backConnection			= _connections.Find(connection => connection.From == toState && connection.Trigger == trigger);
					
					if (backConnection == null)
					{
						// The back trigger is built from the source state's name. For a source
						// named Menu it becomes "BackToMenu".
						var backTrigger			= BackTriggerPrefix + fromState.Name;
						AddConnection(toState, fromState, backTrigger, backwardModel);
					}
					else if (this._vsmSettings.EnableVsmDump)
					{
						Log.Warn(this, string.Format("BackwardConnection exist ({0}), skipping ({1} To {2})", backConnection.ToString(), toState.Name, fromState.Name)); 
					}
				}
			}
			
			// From here on, a direct AddConnection call logs an error.
			_anyStateAdded = true;
		}
		
		public TConnection AddConnection (IState<TStateEnum> from, IState<TStateEnum> to, string trigger, EventConnectionModel model)
		{
			if (_anyStateAdded)
			{
				Log.Error(this, "You can't add connection after calling AddAnyStateConnection.");
			}
			
			if (from == null || to == null)
			{
				Log.Error(this, "You must specify TO and FROM state");
			}

			var connection		= new TConnection();
			connection.SetConnection(from, to, trigger, model);
			
			AddConnection(connection);
			
			return connection;
		}
		
		public void AddConnection (TConnection connection)
		{
			if (connection == null)
			{
				Log.Error(this, "You must provide a valid BaseConnection");
			}
			
			// Both endpoints are registered, so States covers every state that any connection
			// touches.
			_connections.Add(connection);

			if (!_states.Contains(connection.From))
			{
				_states.Add(connection.From);
			}
			if (!_states.Contains(connection.To))
			{
				_states.Add(connection.To);
			}
		}
		
		public IEnumerable<TConnection> FindConnectionsByTrigger (TTriggerEnum trigger)
		{
			// Where is lazy, so connections added later show up when the result is enumerated.
			return Connections.Where(connection => connection.Trigger.Equals(trigger));
		}
		
		public string Trigger (TTriggerEnum trigger, object payload)
		{
			Log.Info(this.Name, "Trigger: {0} Current state: {1}", trigger.ToString(), CurrentState.Name);
			// This moves CurrentState before StateChanged fires, so handlers already see the new
			// state.
			var uniqueConnection	= FindUniqueConnection(trigger);
			string backTrigger		= FindBackConnection(uniqueConnection);

			if (StateChanged != null)
			{
				StateChanged(uniqueConnection, payload);
			}

			return backTrigger;
		}

		protected string FindBackConnection(TConnection connection)
		{
			if (connection == null)
			{
				Log.Warn(this, "Attempted to find a back connection on a null connection. This should not have happened.");

				return null;
			}

			IEnumerable<TConnection> backConnectionCollection = Connections.Where(backConnection => backConnection != null && backConnection.From == connection.To && backConnection.To == connection.From);

			if (backConnectionCollection == null || backConnectionCollection.Count() == 0)
			{
				Log.Info(this, "No back connection found.");
				return null;
			}

			// If several connections lead back, the first in insertion order wins, and its trigger
			// is returned as text.
			return backConnectionCollection.First().Trigger.ToString();
		}
		
		protected TConnection FindUniqueConnection(TTriggerEnum trigger)
		{
			// Only connections leaving the current state with this trigger qualify.
			IEnumerable<TConnection> possibleStates		= Connections.Where(state => state.From == CurrentState && state.Trigger.Equals(trigger));
			
			if (possibleStates.Count() != 1)
			{
				Log.Error(this, "There is not a unique connection from {0} triggered with {1}", CurrentState.Name, trigger.ToString());
			}
			
			// With no match, First throws InvalidOperationException. With several matches, the
			// first one added is taken.
			TConnection nextState 				= possibleStates.First();
			CurrentState 						= nextState.To;

			return nextState;
		}
	}
}
