using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.SerializedObject;
using SelneTia.Framework.StateMachine.Impl;
using UnityEngine;

namespace SelneTia.Framework.VisualStateMachine
{
    /// <summary>
    /// Builds the state machine from the state machine data in Resources (the folder and file
    /// named by VsmSettings) on Awake, and passes its state changes on to Core.
    /// </summary>
    public class VisualStateMachineBehaviour : MonoBehaviour
    {
        public event Action<BaseConnection, object> StateChangedEvent;

        private BaseStateMachine _stateMachine;

        public BaseState CurrentState
        {
            get { return _stateMachine.CurrentState as BaseState; }
        }

        public BaseState[] States
        {
            get { return _stateMachine.States.OfType<BaseState>().ToArray(); }
        }

        /// <summary>
        /// The layout of the state machine data file.
        /// </summary>
        [Serializable]
        private class StateMachineSave
        {
            public List<StateModel> States;
            public List<EventConnectionModel> Transitions;
        }

        private void Awake()
        {
            LoadFromFile();
        }

        private void OnEnable()
        {
            _stateMachine.StateChanged += StateMachineStateChanged;
        }

        private void OnDisable()
        {
            _stateMachine.StateChanged -= StateMachineStateChanged;
        }

        /// <summary>
        /// The trigger goes by its name; the return value is the trigger that leads back, or null.
        /// </summary>
        public string Trigger<TTrigger>(TTrigger trigger, object payload = null) where TTrigger : struct, IConvertible
        {
            return _stateMachine.Trigger(trigger.ToString(), payload);
        }

        public void LoadFromFile()
        {
            var settings = VsmSettings.LoadFromResources();
            var textAsset = Resources.Load(settings.ResourceFolder + "/" + settings.StateMachineFileName) as TextAsset;
            var save = JsonUtility.FromJson<StateMachineSave>(textAsset.text);

            var states = save.States.Select(CreateState).ToList();
            // The first model flagged DefaultState is where the machine starts.
            var defaultStateName = save.States.Find(model => model.DefaultState).Name;
            _stateMachine = new BaseStateMachine("MainStateMachineSetup", states.Find(state => state.Name == defaultStateName), null);

            AddConnections(save.Transitions, save.States, states);
        }

        /// <summary>
        /// A logic state takes its type from the class named by its script; any other state carries
        /// its prefab paths.
        /// </summary>
        private BaseState CreateState(StateModel model)
        {
            if (!model.IsLogicState)
            {
                return new BaseState(model, model.Assets.GetType(), model.Assets);
            }

            Type type = null;
            if (string.IsNullOrEmpty(model.ScriptName))
            {
                Log.Error(this, "{0} > Logical state does not have script name saved.", model.Name);
            }
            else
            {
                var path = model.ScriptName.Split('/');
                type = Type.GetType(path[path.Length - 1].Replace(".cs", string.Empty));
            }

            return new BaseState(model, type, null);
        }

        /// <summary>
        /// Links between two states first, then links from any state (FromId -1); the link from a
        /// state back to any state (ToId -1) is the way back out of it.
        /// </summary>
        private void AddConnections(List<EventConnectionModel> connections, List<StateModel> models, List<BaseState> states)
        {
            Func<int, BaseState> stateWithId = id => states.Find(state => state.Name == models.Find(model => model.CanvasId == id).Name);

            foreach (var connection in connections.Where(c => c.FromId != EventConnectionModel.AnyState && c.ToId != EventConnectionModel.AnyState))
            {
                _stateMachine.AddConnection(new BaseConnection(stateWithId(connection.FromId), stateWithId(connection.ToId), connection.Name, connection));
            }

            foreach (var connection in connections.Where(c => c.FromId == EventConnectionModel.AnyState))
            {
                var backward = connections.Find(c => c.FromId == connection.ToId && c.ToId == EventConnectionModel.AnyState);
                _stateMachine.AddAnyStateConnection(stateWithId(connection.ToId), connection.Name, connection, backward);
            }
        }

        private void StateMachineStateChanged(BaseConnection connection, object payload)
        {
            if (StateChangedEvent != null)
            {
                StateChangedEvent(connection, payload);
            }
        }
    }
}
