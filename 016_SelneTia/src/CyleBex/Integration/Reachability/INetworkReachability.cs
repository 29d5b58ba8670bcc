/*
 * Reports internet reachability and slow connection state, with change events, a settable
 * slow-response threshold in seconds, and an Update call.
 */
using System;

namespace SelneTia.CyleBex.Integration.Reachability
{
    public interface INetworkReachability
    {
        event Action<bool> ReachabilityChanged;
        event Action<bool> ConnectionSpeedChanged;

        bool IsInternetReachable { get; }
        bool IsConnectionSlow { get; }
        int SlowResponseSeconds { get; set; }

        void Update();
    }
}
