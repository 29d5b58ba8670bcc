using System;
using System.Collections.Generic;

namespace SelneTia.JalraTo.StateMachine.Impl
{
    /// <summary>
    /// One state of the visual state machine as saved in the StateMachineData JSON; links name it
    /// by CanvasId.
    /// </summary>
    [Serializable]
    public class StateModel
    {
        public string Name;
        public int CanvasId;
        public bool DefaultState;
        public StateLayer Layer;
        public string Location;

        /// <summary>
        /// A logic state is a script added on its own, found by the class name in ScriptName.
        /// </summary>
        public bool IsLogicState;
        public string ScriptName;

        /// <summary>
        /// Prefab paths loaded under the state container when the state is not a logic state.
        /// </summary>
        public List<string> Assets = new List<string>();
    }
}
