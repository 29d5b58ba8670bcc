namespace SelneTia.Framework.Debug.Commands.Crm
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// Command for sending CrmUserProvidedDetails from json
    /// </summary>
    public class CrmUserProvidedDetailsDebugCommand : BaseCrmDebugCommand
    {
        /// <summary>
        /// Loads json file with CrmUserProvidedDetails object and publishes it in the router for other modules to use when handling it.
        /// </summary>
        [CommandHandler(Description = "CrmUserProvidedDetails")]
        public void CrmUserProvidedDetails()
        {
            // The file name is the singular user_provided_detail.json, unlike the command name.
            Load("user_provided_detail").Then(Router.Publish);
        }
    }
}
