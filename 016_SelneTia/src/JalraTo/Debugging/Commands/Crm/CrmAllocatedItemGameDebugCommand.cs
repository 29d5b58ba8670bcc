/*
 * Crms command AllocatedItemGame: loads allocated_item_game.json through the base Load and
 * publishes the resulting ICrm on the router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmAllocatedItemGameDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "AllocatedItemGame")]
        public void CrmAllocatedItemGame()
        {
            Load("allocated_item_game").Then(Router.Publish<ICrm>);
        }
    }
}
