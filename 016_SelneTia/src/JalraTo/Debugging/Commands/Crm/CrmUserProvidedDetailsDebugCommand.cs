/*
 * Crms command UserProvidedDetails: loads user_provided_detail.json, with the file name in the
 * singular, through the base Load and publishes the resulting ICrm on the router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmUserProvidedDetailsDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "UserProvidedDetails")]
        public void CrmUserProvidedDetails()
        {
            Load("user_provided_detail").Then(Router.Publish<ICrm>);
        }
    }
}
