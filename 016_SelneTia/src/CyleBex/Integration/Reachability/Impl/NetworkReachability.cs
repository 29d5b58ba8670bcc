using System;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.Reachability;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.Reachability.Impl
{
    /// <summary>
    /// Handles reachability notifications.
    /// </summary>
    internal class NetworkReachability : INetworkReachability
    {
        /// <summary>
        /// Invoked on state changes like connection and disconnection from network.
        /// </summary>
        public event Action<bool> ReachabilityChanged;

        /// <summary>
        /// Invoked on network speed state changes.
        /// </summary>
        public event Action<bool> ConnectionSpeedChanged;

        /// <summary>
        /// Starts as reachable, so a first poll that finds no connection raises a lost-connection
        /// event.
        /// </summary>
        private bool _networkState = true;

        /// <summary>
        /// Is internet reachable.
        /// </summary>
        public bool IsInternetReachable { get { return _networkState; } }

        /// <summary>
        /// Network is slow.
        /// </summary>
        public bool IsConnectionSlow { get { return _isConnectionSlow; } }

        /// <summary>
        /// Seconds to detect the network is slow
        /// </summary>
        public int SlowResponseSeconds
        {
            // Reads and writes shared NetworkConnectivity state, so a change affects every user of
            // it.
            get { return NetworkConnectivity.SlowResponseSeconds; }
            set { NetworkConnectivity.SlowResponseSeconds = value; }
        }

        public NetworkReachability(IDataRouterService router)
        {
            router.Subscribe<IConfiguration>(data =>
            {
                // A configuration without a ping URL keeps the current NetworkConnectivity URL.
                if (data.PingUrl != null)
                    NetworkConnectivity.Url = data.PingUrl;
            });
        }

        /// <summary>
        /// Seconds between the checks a service with a deferred call factory runs by itself.
        /// </summary>
        private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(1);

        private IDeferredCallFactory _deferredCallFactory;

        /// <summary>
        /// This service updates itself: the factory's deferred calls run Update once a second, on
        /// the main thread.
        /// </summary>
        public NetworkReachability(IDataRouterService router, IDeferredCallFactory deferredCallFactory) : this(router)
        {
            _deferredCallFactory = deferredCallFactory;
            SchedulePoll();
        }

        private void SchedulePoll()
        {
            _deferredCallFactory.Execute(PollInterval, () =>
            {
                Update();
                SchedulePoll();
            });
        }

        /// <summary>
        /// Updates the state of reachability.
        /// </summary>
        public void Update()
        {
            // internet status notification
            var internetState = NetworkConnectivity.IsInternetReachable;
            // Raises ReachabilityChanged only on a transition, not on every poll.
            if (_networkState != internetState)
            {
                _networkState = internetState;
                if (ReachabilityChanged != null) ReachabilityChanged(internetState);
            }

            // may not check other reachability types if internet is not reachable
            if (!internetState) return;

            // network is slow notification
            var networkSlow = NetworkConnectivity.IsConnectionSlow;
            if (_isConnectionSlow != networkSlow)
            {
                _isConnectionSlow = networkSlow;
                if (ConnectionSpeedChanged != null) ConnectionSpeedChanged(networkSlow);
            }
        }

        private bool _isConnectionSlow;
    }
}
