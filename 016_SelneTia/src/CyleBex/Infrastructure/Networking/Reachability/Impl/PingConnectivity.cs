using System.Collections;
using System.Diagnostics;
using SelneTia.CyleBex.Core.Async;
using UnityEngine;
using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.Reachability.Impl
{
    /// <summary>
    /// Knows whether the network answers. It starts out reachable; NetworkIsDown marks it down and
    /// pings, once a second on Scheduler, until an answer comes: a GET of Url when one is set (the
    /// ping_url of the init settings), or else the device's own view of its connection.
    /// </summary>
    public class PingConnectivity
    {
        private const float PingIntervalSeconds = 1f;
        private const int PingTimeoutSeconds = 5;

        private static PingConnectivity _instance;
        private bool _isPinging;

        private PingConnectivity()
        {
            IsNetworkReachable = true;
        }

        public static PingConnectivity Instance
        {
            get { return _instance ?? (_instance = new PingConnectivity()); }
        }

        /// <summary>
        /// Runs the pings; it must be set before NetworkIsDown is first called.
        /// </summary>
        public IScheduler Scheduler { get; set; }

        public string Url { get; set; }

        public bool IsNetworkReachable { get; private set; }

        /// <summary>
        /// Seconds the last answered ping took.
        /// </summary>
        public float LastResponseSeconds { get; private set; }

        /// <summary>
        /// Calls while pings are running only keep the state down; one ping loop runs at a time.
        /// </summary>
        public void NetworkIsDown()
        {
            IsNetworkReachable = false;
            if (_isPinging)
            {
                return;
            }
            _isPinging = true;
            Scheduler.SubmitCoroutine(Ping());
        }

        private IEnumerator Ping()
        {
            while (!IsNetworkReachable)
            {
                if (string.IsNullOrEmpty(Url))
                {
                    IsNetworkReachable = UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable;
                }
                else
                {
                    var watch = Stopwatch.StartNew();
                    using (var request = UnityWebRequest.Get(Url))
                    {
                        request.timeout = PingTimeoutSeconds;
                        yield return request.Send();
                        // Any answer, even an error status, shows the network carries requests.
                        IsNetworkReachable = !request.isNetworkError;
                    }
                    LastResponseSeconds = (float) watch.Elapsed.TotalSeconds;
                }

                if (!IsNetworkReachable)
                {
                    yield return new WaitForSeconds(PingIntervalSeconds);
                }
            }
            _isPinging = false;
        }
    }
}
