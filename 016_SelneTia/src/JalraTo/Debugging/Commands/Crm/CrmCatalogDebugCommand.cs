/*
 * Crms command Catalog: loads product_catalog_3.json through the base Load and publishes the
 * resulting ICrm on the router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmCatalogDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "Catalog")]
        public void CrmCatalog()
        {
            Load("product_catalog_3").Then(Router.Publish<ICrm>);
        }
    }
}
