/*
 * Declares logging of CRM events with an optional offer id, extra key-value data and token, each
 * call returning a promise.
 */
namespace SelneTia.CyleBex.Domains.Crm
{
    using System.Collections.Generic;
    using Core.Promises;

    public interface ICrmActionLogger
    {
        IPromise Log(string eventType, string offerId = null, IDictionary<string, string> data = null, string token = null);
    
        IPromise LogEvent(string eventType, string offerId = null);
    }
}
