/*
 * Reads a CRM target that carries an allocated item, tags its Type as the allocated-item kind, and
 * parses item_info into an AllocatedItem when present.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class CrmAllocatedItemTarget : CrmTarget, ICrmAllocatedItemTarget
    {
        private const string AllocatedItemKey = "item_info";

        public IAllocatedItem AllocatedItem { get; private set; }

        public override void Read(IJSonObject input)
        {
            base.Read(input);

            // Assigned after base.Read, so this subclass's kind is the one that stands.
            Type = CrmTargetType.AllocatedItemCrmTarget;

            if (input.Contains(AllocatedItemKey))
            {
                var allocatedItem = new AllocatedItem();
                allocatedItem.Read(input[AllocatedItemKey]);
                AllocatedItem = allocatedItem;
            }
        }
    }
}
