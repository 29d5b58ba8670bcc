/*
 * Internal view of a CRM item that exposes its underlying CRM data and whether it should be
 * cached.
 */
namespace SelneTia.CyleBex.Domains.Crm
{
    using DataContracts;

    internal interface IInternalCrmItem : ICrmItem
    {
        ICrm Crm { get; }

        bool ShouldCache { get; }
    }
}
