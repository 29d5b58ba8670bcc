namespace SelneTia.Framework.Debug.Commands.Crm
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// Command for sending CrmUrl from json
    /// </summary>
    public class CrmUrlDebugCommand : BaseCrmDebugCommand
    {
        /// <summary>
        /// Loads json file with CrmUrl object and publishes it in the router for other modules to use when handling it.
        /// </summary>
        [CommandHandler(Description = "CrmUrl")]
        public void CrmUrl()
        {
            // Publishes the data from url.json on the router.
            Load("url").Then(Router.Publish);
        }
    }
}
