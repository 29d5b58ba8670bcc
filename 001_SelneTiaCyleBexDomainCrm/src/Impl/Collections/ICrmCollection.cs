/*
 * Contract for a group of offer items: add, remove on close, suspend while disabled, plus an
 * enable switch.
 */
using SelneTia.CyleBex.Domain.Crm.Impl.Items;

namespace SelneTia.CyleBex.Domain.Crm.Impl.Collections
{
    internal interface ICrmCollection
    {
        void Add(CrmItem item);
        void Remove(CrmItem item);
        void Suspend(CrmItem item);

        bool IsEnabled { get; set; }
        bool HasSuspendedItems { get; }
    }
}
