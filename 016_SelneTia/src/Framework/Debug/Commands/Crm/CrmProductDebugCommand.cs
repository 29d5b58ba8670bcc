namespace SelneTia.Framework.Debug.Commands.Crm
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// Command for sending CrmProduct from json
    /// </summary>
    public class CrmProductDebugCommand : BaseCrmDebugCommand
    {
        /// <summary>
        /// Loads json file with CrmProduct object and publishes it in the router for other modules to use when handling it.
        /// </summary>
        [CommandHandler(Description = "CrmProduct")]
        public void CrmProduct()
        {
            // Publishes the data from product.json on the router.
            Load("product").Then(Router.Publish);
        }
    }
}
