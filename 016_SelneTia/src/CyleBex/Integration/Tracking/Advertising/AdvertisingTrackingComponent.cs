/*
 * Starts advertising tracking from a Unity component. Awake reads the private Service property,
 * which builds an AdvertisingTrackingService from the Atlas and data router services of components
 * on the same GameObject, and that constructor subscribes to init data.
 */
namespace SelneTia.CyleBex.Integration.Tracking.Advertising
{
    using Infrastructure;
    using Atlas;
    using Impl;
    using Routing;
    using Core.Logging;
    using UnityEngine;

    /// <summary>
    /// Monobehaviour wrapper for the Advertising tracking service
    /// </summary>
    public class AdvertisingTrackingComponent : MonoBehaviour
    {
        #region Fields

        private AdvertisingTrackingService _service;   

        #endregion

        #region Properties

        private AdvertisingTrackingService Service =>
           _service ?? (_service = CoreTechSingleton.GetOrAddSingletonObject(() =>
           new AdvertisingTrackingService(GetComponent<AtlasComponent>().Service, GetComponent<DataRouterComponent>().Service)));

        #endregion

        #region Unity messages

        private void Awake()
        {
            // Reading Service here is what creates the service; the logged flag is whether it is
            // non-null.
            Log.Debug(this, "Advertising tracking started {0}", Service != null);
        }

        #endregion
    }

}
