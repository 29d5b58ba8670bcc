namespace SelneTia.Framework.Debug.Commands.Crm
{
    using Selderen.CommandHandlerSystem;
    using SelneTia.CyleBex.DataContracts;

    /// <summary>
    /// Command for sending CrmFacebook from json
    /// </summary>
    public class CrmFacebookDebugCommand : BaseCrmDebugCommand
    {
        /// <summary>
        /// Loads json file with CrmFacebook object and publishes it in the router for other modules to use when handling it.
        /// </summary>
        [CommandHandler(Description = "CrmFacebook")]
        public void CrmFacebook()
        {
            // Publishes the data from facebook.json on the router.
            Load("facebook").Then(Router.Publish);
        }
    }
}
