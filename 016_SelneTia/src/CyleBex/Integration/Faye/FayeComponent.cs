/*
 * Puts the Faye push service on a Unity object. It lazily creates one shared FayeService from the
 * data router and network reachability services and forwards every member to it. The event
 * accessors add and remove handlers directly on the service's events, so subscribing to one builds
 * the service if needed. Strategy and debug settings are read and written on the service. Awake
 * forces construction, so the service begins following configuration and reachability as soon as
 * the object loads.
 */
using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Reconnect;
using SelneTia.CyleBex.Integration.Faye.Impl;
using SelneTia.CyleBex.Integration.Reachability;
using SelneTia.CyleBex.Integration.Routing;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Faye
{
    [RequireComponent(typeof(NetworkReachabilityComponent))]
    [RequireComponent(typeof(DataRouterComponent))]
    public class FayeComponent : MonoBehaviour, IFayeService
    {
        /// <summary>
        /// Can be assigned in the inspector; if left empty, the router component on the same object
        /// is used the first time Service is read.
        /// </summary>
        public DataRouterComponent Router;
        public NetworkReachabilityComponent ReachabilityComponent;

        /// <summary>
        /// Adding a handler reads Service and so can construct it. The handler is then held by the
        /// shared service, not by this component.
        /// </summary>
        public event Action ConnectedAndSubscribed
        {
            add { Service.ConnectedAndSubscribed += value; }
            remove { Service.ConnectedAndSubscribed -= value; }
        }

        public event Action Disconnected
        {
            add { Service.Disconnected += value; }
            remove { Service.Disconnected -= value; }
        }

        public event Action Connected
        {
            add { Service.Connected += value; }
            remove { Service.Connected -= value; }
        }

        public event Action ConnectionFailed
        {
            add { Service.ConnectionFailed += value; }
            remove { Service.ConnectionFailed -= value; }
        }

        private IFayeService _service;

        public IFayeService Service
        {

            get
            {
                if (_service == null)
                {
                    // An assigned inspector reference takes priority over the sibling component.
                    // Both are looked up only once, when the service is first needed.
                    Router = Router ?? GetComponent<DataRouterComponent>();
                    ReachabilityComponent = ReachabilityComponent ?? GetComponent<NetworkReachabilityComponent>();

                    // If CoreTechSingleton already holds a FayeService, the factory is skipped and
                    // the router and reachability fields go unused.
                    _service =
                        CoreTechSingleton.GetOrAddSingletonObject(
                            () => new FayeService(Router.Service, ReachabilityComponent.Service)
                        );
                }

                return _service;
            }
        }

        public IEscalationStrategy TimeoutStrategy
        {
            get { return Service.TimeoutStrategy;  }
            set { Service.TimeoutStrategy = value; }
        }

        public IRetryStrategy RetryStrategy
        {
            get { return Service.RetryStrategy; }
            set { Service.RetryStrategy = value; }
        }

        /// <summary>
        /// If the service has no client yet, this only records a pending start, which is carried
        /// out once configuration creates the client.
        /// </summary>
        public void StartFaye()
        {
            Service.StartFaye();
        }

        public void StopFaye()
        {
            Service.StopFaye();
        }

        public void StopFaye(bool reconnect)
        {
            Service.StopFaye(reconnect);
        }

        public bool IsDebug
        {
            get { return Service.IsDebug; }
            set { Service.IsDebug = value; }
        }

        public event Action<Exception> InternalError
        {
            add { Service.InternalError += value; }
            remove { Service.InternalError -= value; }
        }

        public event Action Reconnected
        {
            add { Service.Reconnected += value; }
            remove { Service.Reconnected -= value; }
        }

        public void RegisterEventParser<TType>(string eventName, Func<CodeTitans.JSon.IJSonObject, TType> parse) where TType : class
        {
            Service.RegisterEventParser(eventName, parse);
        }

        /// <summary>
        /// Reading Service here creates the service as the object loads, so it subscribes to Faye
        /// configuration and reachability changes before any caller uses it.
        /// </summary>
        public void Awake()
        {
            Log.Debug(Service, "Initializing Faye service");
        }
    }
}
