/*
 * Crms command Game: loads game.json through the base Load and publishes the resulting ICrm on the
 * router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmGameDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "Game")]
        public void CrmGame()
        {
            Load("game").Then(Router.Publish<ICrm>);
        }
    }
}
