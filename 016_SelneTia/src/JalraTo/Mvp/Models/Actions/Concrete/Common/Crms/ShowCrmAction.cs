/*
 * Shows a CRM and feeds its click and close outcomes back into processing. Actions are queued only
 * when the given CRM is the model's current CRM or current banner. In that case a gate action that
 * reports clicks and closes is queued ahead of a ProcessCrmAction. Both callbacks forward to that
 * ProcessCrmAction, queue a DisposeCrmAction and clear the DisplayingCrm disabled flag on the
 * actions model.
 */
using SelneTia.JalraTo.Mvp.Models.Crms;
using SelneTia.Framework.Mvp.Models.Crms.Data;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Crms
{

    public class ShowCrmAction : AbstractActionsCreatingActionsQueue
    {

        private readonly Framework.Mvp.Models.Crms.Data.Crm _crm;
        private ProcessCrmAction _processCrmAction;

        public ShowCrmAction(Framework.Mvp.Models.Crms.Data.Crm crm)
            : base("ShowCrmFlowQueue", ActionsPriorities.Crm)
        {
            _crm = crm;
        }

        private ICashmanCrmModel CrmModel => Locator.Get<ICashmanCrmModel>();
        private ICashmanCrmBannerModel CrmBannerModel => Locator.Get<ICashmanCrmBannerModel>();
        private ActionsModel ActionsModel => Locator.Get<ActionsModel>();

        /// <summary>
        /// Compares the CRM against the live CRM and banner values; null is never active.
        /// </summary>
        private bool IsActiveCrm(Framework.Mvp.Models.Crms.Data.Crm crm)
        {
            if (crm == null)
            {
                return false;
            }

            return crm == CrmModel.Crm.Value || crm == CrmBannerModel.CrmBanner.Value;
        }

        protected override void CreateActions()
        {
            if (IsActiveCrm(_crm))
            {
                AddAction(new EnterCrmGateAction(_crm, OnCrmClicked, OnCrmClosed));
                _processCrmAction = new ProcessCrmAction(_crm);
                AddAction(_processCrmAction);
            }
        }

        private void OnCrmClosed(Framework.Mvp.Models.Crms.Data.Crm crm)
        {
            // A close is ignored unless the closed CRM is still active and is the one this action
            // showed. Clicks have no such check.
            if (IsActiveCrm(crm) && crm == _crm)
            {
                _processCrmAction.OnCrmClosed();
                AddAction(new DisposeCrmAction(_crm));
                ActionsModel.ClearDisabledFlag(ActionsQueueDisabledFlag.DisplayingCrm);
            }
        }

        private void OnCrmClicked(GenericCrmClickedPayload payload)
        {
            _processCrmAction.OnCrmClicked(payload);
            AddAction(new DisposeCrmAction(_crm));
            ActionsModel.ClearDisabledFlag(ActionsQueueDisabledFlag.DisplayingCrm);
        }

        public override string ToString()
        {
            return string.Format(
                "[Show Crm Action offerId={0}]",
                _crm.OfferId);
        }
    }
}
