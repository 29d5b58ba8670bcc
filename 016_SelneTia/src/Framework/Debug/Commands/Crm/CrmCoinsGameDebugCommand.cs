namespace SelneTia.Framework.Debug.Commands.Crm
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// Command for sending CrmCoinsGame from json
    /// </summary>
    public class CrmCoinsGameDebugCommand : BaseCrmDebugCommand
    {
        /// <summary>
        /// Loads json file with CrmCoinsGame object and publishes it in the router for other modules to use when handling it.
        /// </summary>
        [CommandHandler(Description = "CrmCoinsGame")]
        public void CrmCoinsGame()
        {
            // Publishes the data from coins_game.json on the router.
            Load("coins_game").Then(Router.Publish);
        }
    }
}
