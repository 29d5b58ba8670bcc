namespace SelneTia.Framework.Debug.Commands.Crm
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// Command for sending CrmCoinsCategory from json
    /// </summary>
    public class CrmCoinsCategoryDebugCommand : BaseCrmDebugCommand
    {
        /// <summary>
        /// Loads json file with CrmCoinsCategory object and publishes it in the router for other modules to use when handling it.
        /// </summary>
        [CommandHandler(Description = "CrmCoinsCategory")]
        public void CrmCoinsCategory()
        {
            // Publishes the data from coins_category.json on the router.
            Load("coins_category").Then(Router.Publish);
        }
    }
}
