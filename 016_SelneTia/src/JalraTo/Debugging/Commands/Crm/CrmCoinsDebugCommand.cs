/*
 * Crms command Coins: loads coins.json through the base Load and publishes the resulting ICrm on
 * the router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmCoinsDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "Coins")]
        public void CrmCoins()
        {
            Load("coins").Then(Router.Publish<ICrm>);
        }
    }
}
