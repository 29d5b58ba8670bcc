/*
 * Crms command AllocatedItem: loads allocated_item.json through the base Load and publishes the
 * resulting ICrm on the router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmAllocatedItemDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "AllocatedItem")]
        public void CrmAllocatedItem()
        {
            Load("allocated_item").Then(Router.Publish<ICrm>);
        }
    }
}
