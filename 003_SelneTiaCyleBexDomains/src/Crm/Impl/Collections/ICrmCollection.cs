/*
 * Internal collection of CrmItem objects supporting add, remove and suspend, an enabled switch,
 * and a check for items without listeners.
 */
namespace SelneTia.CyleBex.Domains.Crm.Impl.Collections
{
    using Items;

    internal interface ICrmCollection
    {
        void Add(CrmItem item);

        void Remove(CrmItem item);

        void Suspend(CrmItem item);

        void CheckItemsWithoutListeners();

        bool IsEnabled { get; set; }

        bool HasSuspendedItems { get; }
    }
}
