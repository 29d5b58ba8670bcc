/*
 * Navigates to the CRM gate, then stays executing until the CRM model reports that the CRM was
 * clicked or closed. Whichever event comes first goes to the matching constructor callback; then
 * both handlers are removed and the action completes. Locator must be set before execution.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation;
using SelneTia.JalraTo.Mvp.Models.Crms;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Crms.Data;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Crms
{
    public class EnterCrmGateAction : NavigateToGateAction, ILocatorDependentAction
    {
        private readonly Action<GenericCrmClickedPayload> _onCrmClicked;
        private readonly Action<Crm> _onCrmClosed;

        private ICashmanCrmModel _crmModel;

        public EnterCrmGateAction(Crm crm, Action<GenericCrmClickedPayload> onCrmClicked, Action<Crm> onCrmClosed) : base(StateMachineEvents.Triggers.ToCrm, 
          StateMachineEvents.Triggers.ToCrm, ActionsPriorities.Default, crm)
        {
            _onCrmClicked = onCrmClicked;
            _onCrmClosed = onCrmClosed;
        }

        public IModelLocator Locator { protected get; set; }

        public override void InternalExecute()
        {
          Locator.Get<ActionsModel>().SetDisabledFlag(ActionsQueueDisabledFlag.DisplayingCrm);
          
          NavigateToGate();
          
          Locator.Get<ActionsModel>().SetDisabledFlag(ActionsQueueDisabledFlag.DisplayingCrm);
            
          // The model is kept in a field so Dispose unsubscribes from the same instance it
          // subscribed to.
          _crmModel = Locator.Get<ICashmanCrmModel>();
          _crmModel.OnCrmClicked += OnCrmClicked;
          _crmModel.OnCrmClosed += OnCrmClosed;
        }

        private void OnCrmClicked(GenericCrmClickedPayload payload)
        {
            _onCrmClicked.Call(payload);
            Dispose();
        }

        private void OnCrmClosed(Crm crm)
        {
            _onCrmClosed.Call(crm);
            Dispose();
        }

        /// <summary>
        /// Removing both handlers before Complete means a second event, such as a close after a
        /// click, no longer reaches this action.
        /// </summary>
        private void Dispose()
        {
            _crmModel.OnCrmClicked -= OnCrmClicked;
            _crmModel.OnCrmClosed -= OnCrmClosed;
            Complete();
        }
    }
}
