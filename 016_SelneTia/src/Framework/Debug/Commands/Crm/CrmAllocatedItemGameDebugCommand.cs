namespace SelneTia.Framework.Debug.Commands.Crm
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// Command for sending CrmAllocatedItemGame from json
    /// </summary>
    public class CrmAllocatedItemGameDebugCommand : BaseCrmDebugCommand
    {
        /// <summary>
        /// Loads json file with CrmAllocatedItemGame object and publishes it in the router for other modules to use when handling it.
        /// </summary>
        [CommandHandler(Description = "CrmAllocatedItemGame")]
        public void CrmAllocatedItemGame()
        {
            // Publishes the data from allocated_item_game.json to the router subscribers.
            Load("allocated_item_game").Then(Router.Publish);
        }
    }
}
