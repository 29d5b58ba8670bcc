/*
 * Closes one CRM through the CRM model taken from the injected locator and completes at once.
 * Locator must be set before execution, and the priority is always the default.
 */
using SelneTia.JalraTo.Mvp.Models.Crms;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Crms.Data;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Crms
{
    public class DisposeCrmAction : AbstractAction, ILocatorDependentAction
    {
        private readonly Crm _crm;
        public DisposeCrmAction(Crm crm)
        {
            _crm = crm;
        }
        public override int Priority { get { return ActionsPriorities.Default; } }

        public IModelLocator Locator { private get; set; }

        public override void InternalExecute()
        {
            Locator.Get<ICashmanCrmModel>().CloseCrm(_crm);
            
            Complete();
        }
    }
}
