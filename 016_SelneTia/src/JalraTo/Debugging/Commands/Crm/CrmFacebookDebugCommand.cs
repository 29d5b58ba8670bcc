/*
 * Crms command Facebook: loads facebook.json through the base Load and publishes the resulting
 * ICrm on the router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmFacebookDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "Facebook")]
        public void CrmFacebook()
        {
            Load("facebook").Then(Router.Publish<ICrm>);
        }
    }
}
