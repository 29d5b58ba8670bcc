/*
 * Crms command Product: loads product.json through the base Load and publishes the resulting ICrm
 * on the router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmProductDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "Product")]
        public void CrmProduct()
        {
            Load("product").Then(Router.Publish<ICrm>);
        }
    }
}
