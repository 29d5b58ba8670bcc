/*
 * Lets actions drive the screen presenter: fire a state machine trigger with an optional payload,
 * raise an error, pass through a gate trigger before the next trigger, or go back.
 */
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Actions.Queues;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Errors;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Actions
{
    public interface IBaseScreenPresenter
    {
        void EnterStateFromAction(StateMachineEvents.Triggers trigger, object payload = null);

        void ThrowErrorFromAction(Error error, bool recordExceptionInNewRelic = true);

        /// <summary>
        /// The exit trigger override is a nullable trigger that defaults to null.
        /// </summary>
        void EnterGateFromAction(StateMachineEvents.Triggers trigger, StateMachineEvents.Triggers nextTrigger, object payload = null, StateMachineEvents.Triggers? overrideExitGateTrigger = null);

        void Back();
    }
}
