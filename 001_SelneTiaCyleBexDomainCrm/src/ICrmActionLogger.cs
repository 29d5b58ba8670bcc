/*
 * Records offer events, with an optional offer ID, extra data and click token, and returns a
 * promise for the outcome.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Domain.Crm
{
    public interface ICrmActionLogger
    {
        IPromise Log(string eventType, string offerId = null, IDictionary<string, string> data = null, string token = null);
        IPromise LogEvent(string eventType, string offerId = null);
    }
}
