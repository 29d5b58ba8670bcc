namespace SelneTia.Framework.Debug.Commands.Crm
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// Command for sending CrmBlank from json
    /// </summary>
    public class CrmBlankDebugCommand : BaseCrmDebugCommand
    {
        /// <summary>
        /// Loads json file with CrmBlank object and publishes it in the router for other modules to use when handling it.
        /// </summary>
        [CommandHandler(Description = "CrmBlank")]
        public void CrmBlank()
        {
            // Publishes the data from blank.json on the router.
            Load("blank").Then(Router.Publish);
        }
    }
}
