/*
 * Resumes a payment by navigating through the ShopEntry gate with the PaymentResumption trigger.
 * Each ApplicationFlowModel allows one attempt: a second execution throws.
 */
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.Framework.Mvp;
using System;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Lobby
{
    public class ResumePaymentAction : NavigateToGateAction, ILocatorDependentAction
    {
        public ResumePaymentAction() : base(StateMachineEvents.Triggers.ShopEntry, StateMachineEvents.Triggers.PaymentResumption,
        ActionsPriorities.PaymentResumption)
        {

        }

        public IModelLocator Locator { protected get; set; }

        public override void InternalExecute()
        {
            if (Locator.Get<ApplicationFlowModel>().PaymentResumptionAttempted)
            {
                throw new Exception("Payment resumption already attempted");
            }

            // The flag is set before logging and navigating, so a retry throws even if those later
            // steps failed.
            Locator.Get<ApplicationFlowModel>().PaymentResumptionAttempted = true;

            Locator.Get<ICashmanAnalyticsModel>().LogPaymentResumptionStarted();
            base.InternalExecute();
        }
    }
}
