/*
 * A CRM target variant that points at one allocated item.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmAllocatedItemTarget : ICrmTarget
    {
        IAllocatedItem AllocatedItem { get; }
    }
}
