namespace SelneTia.Framework.Debug.Commands.Crm
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// Command for sending CrmCatalog from json
    /// </summary>
    public class CrmCatalogDebugCommand : BaseCrmDebugCommand
    {
        /// <summary>
        /// Loads json file with CrmCatalog object and publishes it in the router for other modules to use when handling it.
        /// </summary>
        [CommandHandler(Description = "CrmCatalog")]
        public void CrmCatalog()
        {
            // The catalog comes from the file product_catalog_3.json, not from a file named
            // catalog.
            Load("product_catalog_3").Then(Router.Publish);
        }
    }
}
