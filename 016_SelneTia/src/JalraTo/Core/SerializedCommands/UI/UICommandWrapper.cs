/*
 * Serializable command wrapper that adds an EventTriggerType and a stored description. Identifier
 * returns that description, which keeps its serialized value until UpdateDescription copies
 * Command.ToString() into it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SelneTia.JalraTo.Core.SerializedCommands.UI
{
    [Serializable]
    public class UICommandWrapper : BaseCommandWrapper
    {
        public EventTriggerType EventTriggerType { get { return _eventTriggerType; } }

        [SerializeField]
        private EventTriggerType _eventTriggerType;

        [SerializeField]
        private string _description;

        public void UpdateDescription()
        {
            _description = Command.ToString();
        }

        protected override string Identifier
        {
            get { return _description; }
        }
    }
}
