/*
 * Holds a graph of connections between states and moves through it by trigger. AddConnection and
 * AddAnyStateConnection register connections, and each registration also records the From and To
 * states in the state list. Trigger moves CurrentState along the one connection that leaves it
 * with the given trigger. It then looks for a connection leading straight back, raises
 * StateChanged with the taken connection and the payload, and returns the back connection's
 * trigger as text. Direct AddConnection calls made after AddAnyStateConnection log an error, so
 * ordinary connections go first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.SerializedObject;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.JalraTo.StateMachine.Impl
{
  public class StateMachine<TStateEnum, TTriggerEnum, TConnection> : IStateMachine<TStateEnum, TTriggerEnum, TConnection>, IState<TStateEnum> 
    where TConnection : Connection<TStateEnum, TTriggerEnum>, new()
  {
    private const string BackTriggerPrefix = "BackTo";

    private readonly List<TConnection> _connections = new List<TConnection>();
    private readonly List<IState<TStateEnum>> _states = new List<IState<TStateEnum>>();
    private VsmSettings _vsmSettings;
    
    public StateMachine(TStateEnum name, IState<TStateEnum> defaultState, Type userDataType)
    {
      if (typeof(TStateEnum).IsEnum && typeof(TTriggerEnum).IsEnum && (typeof(TStateEnum) == typeof(TTriggerEnum)))
      {
        Log.Error(this, "You must use different enums for States and Triggers");
      }

      Name = name;
      UserDataType = userDataType;

      DefaultState = defaultState;
      CurrentState = DefaultState;

      _vsmSettings = VsmSettings.LoadFromResources();
    }

    /// <summary>
    /// This is false while AddAnyStateConnection adds its own connections, so those inner
    /// AddConnection calls don't log. It is set true when that method finishes, and any later
    /// direct AddConnection call then logs an error.
    /// </summary>
    private bool _anyStateAdded { get; set; }

    public event Action<TConnection, object> StateChanged;

    public IEnumerable<TConnection> Connections
    {
      get
      {
        return _connections.AsEnumerable();
      }

      private set { }
    }

    public IEnumerable<IState<TStateEnum>> States
    {
      get
      {
        return _states.AsEnumerable();
      }
      private set { }
    }

    public IState<TStateEnum> CurrentState { get; protected set; }

    public IState<TStateEnum> DefaultState { get; protected set; }

    public TStateEnum Name { get; private set; }

    public Type UserDataType { get; private set; }

    /// <summary>
    /// Links toState with every other known state. Each other state gets a forward connection on
    /// the given trigger unless it already has one with that trigger. toState gets a reverse
    /// connection named after the source state. Example: states Lobby and Wheel, trigger Open,
    /// toState Wheel gives Lobby to Wheel on Open and Wheel to Lobby on BackToLobby.
    /// </summary>
    public void AddAnyStateConnection(IState<TStateEnum> toState, string trigger, EventConnectionModel forwardModel, EventConnectionModel backwardModel)
    {
      if (toState == null)
      {
        Log.Error(this, "You must specify TO state");
      }

      _anyStateAdded = false;

      // toState is listed before the loop, so every AddConnection call below finds both endpoints
      // already present and _states doesn't grow while it is being enumerated.
      if (!_states.Contains(toState))
      {
        _states.Add(toState);
      }
      
      foreach (IState<TStateEnum> fromState in _states)
      {
        if (fromState != toState)
        {
          TConnection forwardConnection =
            _connections.Find(connection => (connection.From == fromState) && (connection.Trigger == trigger));

          if (forwardConnection == null)
          {
            AddConnection(fromState, toState, trigger, forwardModel);
          }

          // A missing backward model is replaced by one default instance, which is passed to every
          // reverse connection added in this call.
          if (backwardModel == null)
          {
            backwardModel = new EventConnectionModel();
          }

          TConnection backwardConnection = _connections.Find(connection =>
            (connection.From == toState) && (connection.Trigger == trigger));

          if (backwardConnection == null)
          {
            string backTrigger = $"{BackTriggerPrefix}{fromState.Name}";
            AddConnection(toState, fromState, backTrigger, backwardModel);
          }
        }
      }

      _anyStateAdded = true;
    }

    public TConnection AddConnection(IState<TStateEnum> from, IState<TStateEnum> to, string trigger,
      EventConnectionModel model)
    {
      if (_anyStateAdded)
      {
        Log.Error(this, "You can't add connection after calling AddAnyStateConnection.");
      }
      if (from == null || to == null)
      {
        Log.Error(this, "You must specify TO and FROM state");
      }

      TConnection connection = new TConnection();
      connection.SetConnection(from, to, trigger, model);
      AddConnection(connection);

      return connection;
    }

    public void AddConnection(TConnection connection)
    {
      if (connection == null)
      {
        Log.Error(this, "You must provide a valid BaseConnection");
      }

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

    public IEnumerable<TConnection> FindConnectionsByTrigger(TTriggerEnum trigger)
    {
      return Connections.Where(connection => connection.Trigger.Equals(trigger));
    }

    /// <summary>
    /// CurrentState already points at the new state when StateChanged handlers run, because
    /// FindUniqueConnection moves it first. The result is null when no connection leads back.
    /// </summary>
    public string Trigger(TTriggerEnum trigger, object payload)
    {
      var connection = FindUniqueConnection(trigger);
      var backTrigger = FindBackConnection(connection);

      if (StateChanged != null)
      {
        StateChanged(connection, payload);
      }

      return backTrigger;
    }

    protected string FindBackConnection(TConnection connection)
    {
      if (connection == null)
      {
        return null;
      }
      
      // A back connection is any connection whose endpoints are the reverse of the given one. When
      // several match, the first one registered wins.
      IEnumerable<TConnection> backConnections = Connections.Where(backConnection => backConnection != null && backConnection.From == connection.To && backConnection.To == connection.From);
      if (backConnections == null || backConnections.Count() == 0)
      {
        return null;
      }

      TConnection backConnection = backConnections.First();
      
      return backConnection.Trigger.ToString();
    }

    /// <summary>
    /// Changes CurrentState as a side effect. With several matches it logs and takes the first.
    /// With none it logs, and then First throws InvalidOperationException.
    /// </summary>
    protected TConnection FindUniqueConnection(TTriggerEnum trigger)
    {
      var states = Connections.Where(state => state.From == CurrentState && state.Trigger.Equals(trigger));

      if (states.Count() != 1)
      {
        Log.Error(this, "There is not a unique connection from {0} triggered with {1}", CurrentState.Name,
          trigger.ToString());
      }

      TConnection nextState = states.First();
      CurrentState = nextState.To;
      return nextState;
    }
  }
}
