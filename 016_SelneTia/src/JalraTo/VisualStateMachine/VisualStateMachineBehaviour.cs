/*
 * Builds a state machine at startup from a JSON text asset found through a VsmSettings resource,
 * then passes its state-change notifications on to this component's subscribers. The loader parses
 * the save into state and transition models, turns each state model into a BaseState, picks the
 * default state, and creates the BaseStateMachine. Links are added only after that. The machine
 * must exist before OnEnable subscribes to it, which Unity's Awake-before-OnEnable order provides.
 * Trigger turns an enum-like value into its name and sends it, with an optional payload, to the
 * machine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core;
using SelneTia.JalraTo.SerializedObject;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.StateMachine.Impl;
using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine
{
    public class VisualStateMachineBehaviour : MonoBehaviour
    {
        public event Action<BaseConnection, object> StateChangedEvent;

        public string StateMachineJsonPath = "Vsm/StateMachineData";

        /// <summary>
        /// Assigned only by LoadStateMachineFromFile; CurrentState and States read it directly.
        /// </summary>
        private BaseStateMachine StateMachine;
        public BaseState CurrentState
        {
            // The as cast gives null when the current state is not a BaseState.
            get { return StateMachine.CurrentState as BaseState; }
        }

        public BaseState[] States
        {
            // OfType drops states of other types, and each read builds a new array.
            get { return this.StateMachine.States.OfType<BaseState>().ToArray(); }
        }

        // fields only used for Json file

        private struct StateMachineSave
        {
            /// <summary>
            /// JsonUtility fills fields by name, so these names must match the keys in the saved
            /// JSON.
            /// </summary>
            public List<StateModel> States;
            public List<EventConnectionModel> Transitions;
        }

        private void Awake()
        {
            LoadFromFile();
        }

        private void OnEnable()
        {
            StateMachine.StateChanged += StateMachineStateChanged;
        }

        private void OnDisable()
        {
            StateMachine.StateChanged -= StateMachineStateChanged;
        }

        public string Trigger<TTrigger>(TTrigger eventName, object payload = null) where TTrigger : struct, IConvertible
        {
            // For example, an enum value Door.Open is sent as the event name "Open".
            return StateMachine.Trigger(eventName.ToString(), payload);
        }

        public void LoadFromFile()
        {
            LoadStateMachineFromFile(StateMachineJsonPath);
        }

        private void LoadStateMachineFromFile(string filename)
        {
            
            // The settings asset is loaded by its type name, and the machine file path is built
            // from its folder plus "/" plus its file name.
            VsmSettings settings = Resources.Load<VsmSettings>(typeof(VsmSettings).Name);
            TextAsset textAsset = Resources.Load(settings.ResourceFolder + "/" + settings.StateMachineFileName) as TextAsset;
            string importedSateMachineData = textAsset.text;

            StateMachineSave u = JsonUtility.FromJson<StateMachineSave>(importedSateMachineData);
            List<StateModel> newStates = u.States;
            List<BaseState> states = GetBaseStateData(newStates);
            List<EventConnectionModel> transitions = u.Transitions;

            // The first model flagged DefaultState wins, and it is then matched to its BaseState
            // by name, so state names need to be unique.
            string defaultStateName = newStates.Find(x => x.DefaultState == true).Name;
            BaseState defaultState = states.Find(x => x.Name == defaultStateName);

            StateMachine = new BaseStateMachine("MainStateMachineSetup", defaultState, null);

            // Connections are added to the machine, so this must run after it is constructed.
            SetConnections(transitions, newStates, states);
        }

        /// <summary>
        /// Creates state data used by StateMachine Pipeline
        /// </summary>
        private List<BaseState> GetBaseStateData(List<StateModel> models)
        {
            List<BaseState> baseStates = new List<BaseState>();

            for (int i = 0; i < models.Count; i++)
            {
                Type type = null;
                object stateData = null;

                if (models[i].IsLogicState)
                {
                    if (!string.IsNullOrEmpty(models[i].ScriptName))
                    {
                        // For example, "Scripts/Logic/OpenDoor.cs" becomes "OpenDoor".
                        // Type.GetType with a name that is not assembly-qualified searches only
                        // the executing assembly and mscorlib.
                        string[] clearPath = models[i].ScriptName.Split(new[] {"/"}, StringSplitOptions.None);
                        string className = clearPath[clearPath.Length - 1].Replace(".cs", string.Empty);
                        type = Type.GetType(className);
                    }
                    else
                    {
                        // The type stays null here and the state is still added below.
                        Debugger.LogError(
                            this, "{0} > Logical state does not have script name saved.",
                            $"[ {models[i].Name} (id: {models[i].CanvasId} ]");
                    }
                }
                else
                {
                    // Non-logic states use the Assets object itself as their data and its runtime
                    // type as their type.
                    type = models[i].Assets.GetType();
                    stateData = models[i].Assets;
                }

                baseStates.Add(new BaseState(models[i], type, stateData));
            }
            return baseStates;
        }

        private void SetConnections(
            List<EventConnectionModel> connectionModels,
            List<StateModel> stateModels,
            List<BaseState> baseStates)
        {
            // An id of -1 marks a link end that is not attached to a state, so only links with
            // both ends attached become ordinary connections.
            var connectedOnlySates = (from connectionModel in connectionModels where connectionModel.FromId != -1 && connectionModel.ToId != -1 select connectionModel);

            foreach (EventConnectionModel connectionModelIterator in connectedOnlySates)
            {
                StateModel fromModel = stateModels.Find(stateModel => stateModel.CanvasId == connectionModelIterator.FromId);
                StateModel toModel = stateModels.Find(stateModel => stateModel.CanvasId == connectionModelIterator.ToId);

                // Endpoints are resolved in two steps: first from canvas id to model, then from
                // the model's name to its BaseState.
                BaseState fromBaseState = baseStates.Find(state => state.Name == fromModel.Name);
                BaseState toBaseState = baseStates.Find(state => state.Name == toModel.Name);

                // Each link carries its own model, even when several share the same endpoints.
                var stateConnection = new BaseConnection(
                    fromBaseState, toBaseState
                    , connectionModelIterator.Name, connectionModelIterator);
                //set a connection from start or logic state to a another node state
                StateMachine.AddConnection(stateConnection);
            }

            // Links starting at -1 are any-state entries into the state at ToId.
            var connectedToAnyState = (from connectionModel in connectionModels where connectionModel.FromId == -1 select connectionModel);
            foreach (EventConnectionModel connectionModelIterator in connectedToAnyState)
            {
                // The condition is a link leaving the entered state toward -1. For example, entry
                // {FromId -1, ToId 5} pairs with {FromId 5, ToId -1}. If no such link exists, the
                // condition stays null.
                EventConnectionModel connectCondition = connectionModels.Find(connection => connection.FromId == connectionModelIterator.ToId && connection.ToId == -1);

                if (connectionModelIterator == null)
                {
                    continue;
                }

                string toStateName = stateModels.Find(stateModel => stateModel.CanvasId == connectionModelIterator.ToId).Name;

                BaseState toBaseState = baseStates.Find(baseState => baseState.Name == toStateName);

                StateMachine.AddAnyStateConnection(toBaseState, connectionModelIterator.Name, connectionModelIterator, connectCondition);
            }
        }

        private void StateMachineStateChanged(BaseConnection connection, object payload)
        {
            // The null check skips raising the event when nothing is subscribed.
            if (StateChangedEvent != null)
            {
                StateChangedEvent(connection, payload);
            }
        }
    }
}
