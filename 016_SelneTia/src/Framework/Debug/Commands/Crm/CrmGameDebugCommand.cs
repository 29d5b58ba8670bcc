namespace SelneTia.Framework.Debug.Commands.Crm
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// Command for sending CrmGame from json
    /// </summary>
    public class CrmGameDebugCommand : BaseCrmDebugCommand
    {
        /// <summary>
        /// Loads json file with CrmGame object and publishes it in the router for other modules to use when handling it.
        /// </summary>
        [CommandHandler(Description = "CrmGame")]
        public void CrmGame()
        {
            // Publishes the data from game.json on the router.
            Load("game").Then(Router.Publish);
        }
    }
}
