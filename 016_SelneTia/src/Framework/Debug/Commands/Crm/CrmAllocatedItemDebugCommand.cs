namespace SelneTia.Framework.Debug.Commands.Crm
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// Command for sending CrmAllocatedItem from json
    /// </summary>
    public class CrmAllocatedItemDebugCommand : BaseCrmDebugCommand
    {
        /// <summary>
        /// Loads json file with CrmAllocatedItem object and publishes it in the router for other modules to use when handling it.
        /// </summary>
        [CommandHandler(Description = "CrmAllocatedItem")]
        public void CrmAllocatedItem()
        {
            // Publishes the data from allocated_item.json to every router subscriber.
            Load("allocated_item").Then(Router.Publish);
        }
    }
}
