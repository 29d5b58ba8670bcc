/*
 * Declares loading a CRM entry, with the result reported through a promise.
 */
namespace SelneTia.CyleBex.Domains.Crm
{
    using Core.Promises;
    using DataContracts;

    public interface ICrmIframeLoader
    {
        IPromise Load(ICrm crm);
    }
}
