/*
 * Crms command Url: loads url.json through the base Load and publishes the resulting ICrm on the
 * router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmUrlDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "Url")]
        public void CrmUrl()
        {
            Load("url").Then(Router.Publish<ICrm>);
        }
    }
}
