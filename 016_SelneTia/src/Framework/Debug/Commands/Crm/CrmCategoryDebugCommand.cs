namespace SelneTia.Framework.Debug.Commands.Crm
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// Command for sending CrmCategory from json
    /// </summary>
    public class CrmCategoryDebugCommand : BaseCrmDebugCommand
    {
        /// <summary>
        /// Loads json file with CrmCategory object and publishes it in the router for other modules to use when handling it.
        /// </summary>
        [CommandHandler(Description = "CrmCategory")]
        public void CrmCategory()
        {
            // Publishes the data from category.json on the router.
            Load("category").Then(Router.Publish);
        }
    }
}
