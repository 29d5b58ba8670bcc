/*
 * Exposes a network reachability service as a Unity component. The Service property lazily builds
 * an Impl.NetworkReachability around the data router service of the DataRouterComponent on the
 * same GameObject. Every event, property and method here forwards to that service, and Awake reads
 * Service, so the service exists once the component wakes.
 */
namespace SelneTia.CyleBex.Integration.Reachability
{
    using Infrastructure;
    using Infrastructure.Jobs;
    using Routing;
    using UnityEngine;
    using Core.Logging;
    using Impl;

    /// <summary>
    /// Monobehaviour wrapper for the Network reachability service
    /// </summary>
    [RequireComponent(typeof(DataRouterComponent))]
    [RequireComponent(typeof(Scheduler))]      
    public class NetworkReachabilityComponent : MonoBehaviour, INetworkReachability
    {
        #region Fields

        private INetworkReachability _service;

        #endregion

        #region Events

        public event System.Action<bool> ReachabilityChanged
        {
            add => Service.ReachabilityChanged += value;
            remove => Service.ReachabilityChanged -= value;
        }

        public event System.Action<bool> ConnectionSpeedChanged
        {
            add => Service.ConnectionSpeedChanged += value;
            remove => Service.ConnectionSpeedChanged -= value;
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Only the first non-null result of CoreTechSingleton.GetOrAddSingletonObject is cached in
        /// _service. The factory reads the sibling DataRouterComponent, which the RequireComponent
        /// attribute covers.
        /// </summary>
        public INetworkReachability Service =>
            _service ?? (_service = CoreTechSingleton.GetOrAddSingletonObject(() =>
            new Impl.NetworkReachability(GetComponent<DataRouterComponent>().Service)));

        #endregion

        #region Unity messages

        private void Awake()
        {
            Log.Info(Service, "Initializing Network reachability service");
        }

        #endregion

        #region Operations

        public bool IsInternetReachable => Service.IsInternetReachable;

        public bool IsConnectionSlow => Service.IsConnectionSlow;

        public int SlowResponseSeconds
        {
            get => Service.SlowResponseSeconds;
            set => Service.SlowResponseSeconds = value;
        }

        /// <summary>
        /// Forces an update of the reachability.
        /// </summary>
        public void Update()
        {
            // Because the method is named Update, Unity also calls it once per frame on an enabled
            // component, so the service is updated every frame as well as on explicit calls.
            Service.Update();
        }

        #endregion
    }
}
