/*
 * Crms command CoinsCategory: loads coins_category.json through the base Load and publishes the
 * resulting ICrm on the router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmCoinsCategoryDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "CoinsCategory")]
        public void CrmCoinsCategory()
        {
            Load("coins_category").Then(Router.Publish<ICrm>);
        }
    }
}
