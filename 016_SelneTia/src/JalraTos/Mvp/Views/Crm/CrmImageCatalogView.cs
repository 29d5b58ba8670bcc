/*
 * Binds the generic multi-option CRM view to the catalog presenter, with ICatalog as the option
 * data, and adds no behavior.
 */
using SelneTia.JalraTo.Mvp.Presenters.Crms;
using SelneTia.JalraTo.Mvp.Views.Crm;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Crms;

namespace SelneTia.JalraTos.Mvp.Views.Crm
{
    public class CrmImageCatalogView : GenericCrmMultipleOptionsView<CrmImageCatalogPresenter, ICatalog>
    {
    }
}
