/*
 * Internal subscription view that can be refreshed from a DataContracts subscription.
 */
namespace SelneTia.CyleBex.Domains.Inventory
{
    using DataContracts;

    internal interface IMutableSubscription : ISubscription
    {
        void Update(DataContracts.ISubscription subscription);
    }
}
