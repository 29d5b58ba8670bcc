/*
 * Unity component that exposes the deep-linking service, building it lazily from the sibling Atlas
 * and DataRouter components through a shared singleton registry. Awake forces it to be created,
 * and destroy and pause callbacks are passed on to it.
 */
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.DeepLinking.Impl;
using SelneTia.CyleBex.Integration.Routing;
using System;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.DeepLinking
{
    /// <summary>
    /// The service factory below reads Service from both of these sibling components.
    /// </summary>
    [RequireComponent(typeof(AtlasComponent))]
    [RequireComponent(typeof(DataRouterComponent))]
    public class DeepLinkingComponent : MonoBehaviour, IDeepLinkingService
    {
        private IDeepLinkingService _service;

        public IDeepLinkingService Service
        {
            get
            {
                // The factory lambda is handed to GetOrAddSingletonObject, and its result is
                // cached in _service so later reads skip that call.
                return _service ?? (_service =
                        Infrastructure.CoreTechSingleton.GetOrAddSingletonObject<DeepLinkingService>(
                            () =>
                            {
                                IDataRouterService router = GetComponent<DataRouterComponent>().Service;
                                IAtlasService atlas = GetComponent<AtlasComponent>().Service;
                                return new DeepLinkingService(router, atlas);
                            }));
            }
        }

        private void Awake()
        {
            // Reading Service here builds the service at Awake, so its init-data subscription
            // starts then rather than at first use.
            Core.Logging.Log.Info(Service, "Initializing Deep linking service");
        }

        public void OnDestroy()
        {
            // Lets the service drop its init-data subscription when this component goes away.
            Service.OnDestroy();
        }

        public void OnApplicationPause(Boolean paused)
        {
            // Passing the pause state on lets a resume trigger a fresh deep-link check.
            Service.OnApplicationPause(paused);
        }
    }
}
