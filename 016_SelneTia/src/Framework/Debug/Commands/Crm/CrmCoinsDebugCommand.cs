namespace SelneTia.Framework.Debug.Commands.Crm
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// Command for sending CrmCoins from json
    /// </summary>
    public class CrmCoinsDebugCommand : BaseCrmDebugCommand
    {
        /// <summary>
        /// Loads json file with CrmCoins object and publishes it in the router for other modules to use when handling it.
        /// </summary>
        [CommandHandler(Description = "CrmCoins")]
        public void CrmCoins()
        {
            // Publishes the data from coins.json on the router.
            Load("coins").Then(Router.Publish);
        }
    }
}
