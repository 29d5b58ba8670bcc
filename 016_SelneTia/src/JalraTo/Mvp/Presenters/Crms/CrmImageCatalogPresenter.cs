/*
 * Shows a catalog CRM, taking its buttons from the catalog on the last target tuple's product end
 * location.
 */
using System.Linq;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Presenters.Crms
{
    public class CrmImageCatalogPresenter : GenericCrmMultipleOptionsPresenter<ICatalog>
    {
        public override int GetDataSourceCount { get { return ButtonDataSource.Value.Products.Count(); } }

        /// <summary>
        /// Valid only with a catalog of at most three products. A null from ExtractTargets makes it
        /// false, while Initialize still returns the base result.
        /// </summary>
        public override bool IsDataSourceValid { get { return ButtonDataSource.Value != null && !(ButtonDataSource.Value.Products.Count() > 3); } }

        protected override ICatalog ExtractTargets(Framework.Mvp.Models.Crms.Data.Crm crm)
        {
            var productEndLocation = crm.TargetActions.LastOrDefault().EndLocation as ILiveOpsProductEndLocation;
            if (productEndLocation == null)
            {
                Log.Warn(this, "Crm end location isn't of type ILiveOpsProuductEndLocation");
                return null;
            }

            return productEndLocation.CrmCatalog;
        }
    }
}
