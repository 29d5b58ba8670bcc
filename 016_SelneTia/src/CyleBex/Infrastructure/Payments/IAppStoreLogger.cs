/*
 * Records named events, with an optional object payload, and exceptions, for store purchases.
 */
namespace SelneTia.CyleBex.Infrastructure.Payments
{
    using System;
    using System.Collections.Generic;

    public interface IAppStoreLogger
    {
        void RecordEvent(string name, IDictionary<string, object> eventPayload = null);
        void RecordException(Exception exception);
    }
}
