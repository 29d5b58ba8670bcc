namespace SelneTia.Framework.Debug.Commands.Crm
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// Command for sending CrmAllocatedItemCategory from json
    /// </summary>
    public class CrmAllocatedItemCategoryDebugCommand : BaseCrmDebugCommand
    {
        /// <summary>
        /// Loads json file with CrmAllocatedItemCategory object and publishes it in the router for other modules to use when handling it.
        /// </summary>
        [CommandHandler(Description = "CrmAllocatedItemCategory")]
        public void CrmAllocatedItemCategory()
        {
            // Publishes the loaded object on the router, as if it had come from the server.
            Load("allocated_item_category").Then(Router.Publish);
        }
    }
}
