/*
 * Crms command registered as ShopDebugCommand: loads shop.json through the base Load and publishes
 * the resulting ICrm on the router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmShopDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "ShopDebugCommand")]
        public void CrmShop()
        {
            Load("shop").Then(Router.Publish<ICrm>);
        }
    }
}
