/*
 * Crms command Category: loads category.json through the base Load and publishes the resulting
 * ICrm on the router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;
    using Selderen.CommandHandlerSystem;

    public class CrmCategoryDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "Category")]
        public void CrmCategory()
        {
            Load("category").Then(Router.Publish<ICrm>);
        }
    }
}
