/*
 * Shows one button per target tuple of the CRM and tags each click with the id of the target
 * chosen by index.
 */
using System.Collections.Generic;
using System.Linq;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions;

namespace SelneTia.JalraTo.Mvp.Presenters.Crms
{
    public class CrmImageMultipleTargetsPresenter : GenericCrmMultipleOptionsPresenter<IEnumerable<TargetActionEndLocationTuple>>
    {
        public override int GetDataSourceCount { get { return ButtonDataSource.Value.Count(); } }

        /// <summary>
        /// Accepts any target list, including an empty one.
        /// </summary>
        public override bool IsDataSourceValid { get { return true; } }

        protected override IEnumerable<TargetActionEndLocationTuple> ExtractTargets(Crm crm)
        {
            return crm.TargetActions;
        }

        protected override IDictionary<string, string> CreateClickPayloadData(int selectedIndex)
        {
            IDictionary<string, string> dictionary = new Dictionary<string, string>();

            // Choosing index 2, for example, sends {"target_id":
            // Crm.SelectTargetAction(2).ToString()} with the click.
            string targetId = Crm.SelectTargetAction(selectedIndex).ToString();
            dictionary.Add("target_id", targetId);

            return dictionary;
        }
    }
}
