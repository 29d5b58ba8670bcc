/*
 * Exposes loyalty reading and writing as a Unity component that forwards to a lazily obtained
 * service. The service comes from CoreTechSingleton, with a factory that uses the sibling router's
 * service. The first instance to obtain it publishes it in the static Component. Awake forces the
 * creation, and the Debug methods pass data straight to the concrete service's handlers.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Loyalty;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.Loyalty.Impl;
using SelneTia.CyleBex.Integration.Routing;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Loyalty
{
    [RequireComponent(typeof(DataRouterComponent))]
    public sealed class LoyaltyComponent : MonoBehaviour, ILoyaltyService
    {
        private ILoyaltyService _service;

        public static ILoyaltyService Component { get; private set; }

        public ILoyaltyService Service
        {
            get
            {
                if (_service == null)
                {
                    // The router is looked up on the same GameObject, where the RequireComponent
                    // attribute ensures one is present.
                    var router = GetComponent<DataRouterComponent>();

                    _service = CoreTechSingleton.GetOrAddSingletonObject(() => new LoyaltyService(router.Service));

                    // Only the first instance sets Component. Later instances keep their own
                    // result without overwriting it.
                    if (Component == null)
                    {
                        Component = _service;
                    }
                }

                return _service;
            }
        }

        private void Awake()
        {
            Log.Info(Service, "Initializing Loyalty service");
        }


        public ILoyaltyStoreReader LoyaltyStoreReader { get { return Service.LoyaltyStoreReader; } }

        public ILoyaltyStoreWriter LoyaltyStoreWriter { get { return Service.LoyaltyStoreWriter; } }


        /// <summary>
        /// When the service is not the concrete LoyaltyService, the cast yields null and the call
        /// is skipped.
        /// </summary>
        public void DebugOnPlayerData(IPlayer playerData)
        {
            (Service as LoyaltyService)?.OnPlayerData(playerData);
        }

        public void DebugOnInitData(IInitData initData)
        {
            (Service as LoyaltyService)?.OnInitData(initData);
        }
    }
}
