/*
 * Crms command AllocatedItemCategory: loads Debug/Crm/allocated_item_category.json through the
 * base Load and publishes the parsed ICrm on the router.
 */
namespace SelneTia.JalraTo.Debugging.Commands.Crm
{
    using SelneTia.CyleBex.DataContracts;

    using Selderen.CommandHandlerSystem;

    using UnityEngine;

    public class CrmAllocatedItemCategoryDebugCommand : BaseCrmDebugCommand
    {
        [CommandHandler(Group = "Crms", Name = "AllocatedItemCategory")]
        public void CrmAllocatedItemCategory()
        {
            Load("allocated_item_category").Then(Router.Publish<ICrm>);
        }
    }
}
