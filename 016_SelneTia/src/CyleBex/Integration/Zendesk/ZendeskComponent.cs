/*
 * Exposes the Zendesk service as a Unity component. It builds one ZendeskService from the Service
 * of the sibling DataRouterComponent and FacebookComponent, and forwards every IZendeskService
 * call to it. The RequireComponent attributes make Unity attach those siblings, so the
 * GetComponent calls find them.
 */
namespace SelneTia.CyleBex.Integration.Zendesk
{
    using Core.Logging;
    using Impl;
    using Infrastructure;
    using Infrastructure.Zendesk;
    using Routing;
    using Atlas;
    using Facebook;
    using UnityEngine;

    [RequireComponent(typeof (DataRouterComponent))]
    [RequireComponent(typeof (AtlasComponent))]
    [RequireComponent(typeof (FacebookComponent))]
    public class ZendeskComponent : MonoBehaviour, IZendeskService
    {
        private IZendeskService _service;

        public IZendeskService Service
        {
            get
            {
                // The result is kept in _service, so later reads skip the singleton lookup.
                return _service ??
                       (_service = CoreTechSingleton.GetOrAddSingletonObject(() =>
                       {
                           IDataRouterService router = GetComponent<DataRouterComponent>().Service;
                           IFacebookService facebook = GetComponent<FacebookComponent>().Service;
                           var service = new ZendeskService(router, facebook);
                           return service;
                       }));
            }
        }

        public IHelpCenter Zendesk
        {
            get { return Service.Zendesk; }
            set
            {
                // The setter only takes effect when the service is a ZendeskService; for any other
                // implementation the value is dropped.
                var service = Service as ZendeskService;
                if (service != null)
                {
                    service.Zendesk = value;
                }
            }
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            Service.OnApplicationPause(pauseStatus);
        }

        private void Awake()
        {
            // Reading Service here creates the service during Awake, so its init-data subscription
            // is in place at startup.
            Log.Info(Service, "Initializing Zendesk service");
        }

        public void ShowHelpCenter()
        {
            Service.ShowHelpCenter();
        }
    }
}
