using SelneTia.CyleBex.Infrastructure.Networking.Reachability.Impl;
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.Networking.Reachability
{
    /// <summary>
    /// The connection as the services read it: the device's own view joined with the pings of
    /// PingConnectivity.
    /// </summary>
    public static class NetworkConnectivity
    {
        private const string WiFi = "wifi";
        private const string Mobile = "mobile";
        private const string None = "none";

        static NetworkConnectivity()
        {
            SlowResponseSeconds = 5;
        }

        /// <summary>
        /// The address that pings ask.
        /// </summary>
        public static string Url
        {
            get { return PingConnectivity.Instance.Url; }
            set { PingConnectivity.Instance.Url = value; }
        }

        /// <summary>
        /// A ping answered later than this many seconds makes the connection slow.
        /// </summary>
        public static int SlowResponseSeconds { get; set; }

        public static bool IsInternetReachable
        {
            get
            {
                return UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable
                    && PingConnectivity.Instance.IsNetworkReachable;
            }
        }

        public static bool IsConnectionSlow
        {
            get { return PingConnectivity.Instance.LastResponseSeconds > SlowResponseSeconds; }
        }

        /// <summary>
        /// "wifi", "mobile" or "none", as analytics events report it.
        /// </summary>
        public static string NetworkType
        {
            get
            {
                switch (UnityEngine.Application.internetReachability)
                {
                    case UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork:
                        return WiFi;
                    case UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork:
                        return Mobile;
                    default:
                        return None;
                }
            }
        }
    }
}
