/*
 * Logs that the resumption popup was shown on entry and, on continue, dispatches PaymentProcessing
 * with a null payload, which PaymentProcessingPresenter handles as a resume.
 */
using SelneTia.Framework.Mvp;
using SelneTia.Framework.StateMachine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class PaymentResumptionPresenter : PresenterBehaviour, IEnterStateHandler
    {
        public void OnEnterState()
        {
            AnalyticsModel.LogPaymentResumptionPopupShown();
        }

        public void GoToPaymentResumptionProcessing()
        {
            Dispatch(StateMachineEvents.Triggers.PaymentProcessing, null);
        }
    }
}
