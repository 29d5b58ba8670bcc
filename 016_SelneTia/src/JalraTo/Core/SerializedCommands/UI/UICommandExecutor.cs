/*
 * Binds each enabled serialized UI command to an event trigger on the same object, so the
 * configured UI event runs the command through the base class queue. The EventTrigger is fetched
 * or added the first time it is used.
 */
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Core.Extensions.UnityEventSystems;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Core.SerializedCommands.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Selectable))]
    public class UICommandExecutor : BaseCommandExecutor<UICommandWrapper, UICommandWrapper>
    {
        private EventTrigger _eventTrigger;
        private EventTrigger EventTrigger => _eventTrigger ?? (_eventTrigger = this.EnsureComponent<EventTrigger>());

        protected override void InitializeCommand(UICommandWrapper command)
        {
            if (command.Enabled)
            {
                try
                {
                    command.SetModelsReferences(Locator);
                }
                catch (Exception e)
                {
                    throw e;
                }

                command.GameObjectName = gameObject.name;
                BindCommandToUITrigger(command);
            }
            else
            {
                // Disabled commands are logged and never bound, so their UI event does nothing.
                UnityEngine.Debug.LogWarningFormat("UI command {0} is disabled", command.ToString());
            }
        }

        public override void ExecuteCommand(UICommandWrapper command)
        {
            ExecuteOrQueueCommand(command);
        }

        private void BindCommandToUITrigger(UICommandWrapper command)
        {
            // The lambda captures this command, so the trigger entry always executes the same
            // command and ignores the event arguments.
            EventTrigger.BindToEventTrigger(command.EventTriggerType, (args) => { ExecuteCommand(command); });
        }
    }
}
