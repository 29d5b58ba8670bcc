/*
 * Tracks payments and named events. price is passed as text, and quantity defaults to 1.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Tracking
{
    public interface IAppsFlyerTracker
    {
        void TrackPayment(string currency, string price, int quantity = 1);
        void TrackEvent(string eventName, Dictionary<string,string> eventPayload);
    }
}
