/*
 * Crms command CoinsGame: loads coins_game.json through the base Load and publishes the resulting
 * ICrm on the router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmCoinsGameDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "CoinsGame")]
        public void CrmCoinsGame()
        {
            Load("coins_game").Then(Router.Publish<ICrm>);
        }
    }
}
