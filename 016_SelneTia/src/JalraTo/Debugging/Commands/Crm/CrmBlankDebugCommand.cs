/*
 * Crms command Blank: loads blank.json through the base Load and publishes the resulting ICrm on
 * the router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmBlankDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "Blank")]
        public void CrmBlank()
        {
            Load("blank").Then(Router.Publish<ICrm>);
        }
    }
}
