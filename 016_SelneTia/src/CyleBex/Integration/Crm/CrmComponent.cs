/*
 * Puts a shared CRM manager onto a Unity object and forwards its ICrmManager members to it. The
 * Service getter builds the manager once through CoreTechSingleton from the Atlas, data router and
 * downloader services, first filling any of those fields left unassigned from sibling components.
 * Awake reads Service, so the manager exists as soon as the object wakes. Enable flags, listener
 * registrations and pending checks all pass straight to that instance with no copy held here.
 */
using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Crm;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Crm.Impl;
using SelneTia.CyleBex.Integration.Downloader;
using SelneTia.CyleBex.Integration.Routing;
using UnityEngine;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.CyleBex.Integration.Crm
{
    [RequireComponent(typeof(AtlasComponent))]
    [RequireComponent(typeof(DownloaderComponent))]
    [RequireComponent(typeof(SelneTia.CyleBex.Infrastructure.Jobs.Scheduler))]
    [RequireComponent(typeof(DataRouterComponent))]
    public class CrmComponent : MonoBehaviour, ICrmManager
    {
        ICrmManager _service;
        /// <summary>
        /// Public so they can be assigned in the inspector; any left null are filled from sibling
        /// components on the first Service read.
        /// </summary>
        public DataRouterComponent Routers;
        public AtlasComponent Atlas;
        public DownloaderComponent Downloader;
        
        public ICrmManager Service
        { 
            get
            {
                // The fields are resolved only before the first build; changing them later does
                // not affect the cached manager.
                if (_service == null)
                {
                    Atlas = Atlas ?? GetComponent<AtlasComponent>();
                    Downloader = Downloader ?? GetComponent<DownloaderComponent>();
                    Routers = Routers ?? GetComponent<DataRouterComponent>();

                    // The lambda reads each component's Service when it runs, so the manager is
                    // built from those services as they are at that moment.
                    _service = CoreTechSingleton.
                        GetOrAddSingletonObject(
                            () => new CrmService(Atlas.Service, Routers.Service, Downloader.Service));
                }
                return _service;
            } 
        }

        void Awake()
        {
            Log.Info(Service, "Initializing Crm service");
        }

        /// <summary>
        /// Setting any of these flags before Awake builds the manager early, since each access goes
        /// through Service.
        /// </summary>
        public bool IsEnabled
        {
            get { return Service.IsEnabled; }
            set { Service.IsEnabled = value; }
        }

        public bool IsQueueEnabled
        {
            get { return Service.IsQueueEnabled; }
            set { Service.IsQueueEnabled = value; }
        }

        public bool IsBannersCollectionEnabled
        {
            get { return Service.IsBannersCollectionEnabled; }
            set { Service.IsBannersCollectionEnabled = value; }
        }

        public bool IsTilesCollectionEnabled
        {
            get { return Service.IsTilesCollectionEnabled; }
            set { Service.IsTilesCollectionEnabled = value; }
        }

        /// <summary>
        /// topPriority defaults to false when omitted.
        /// </summary>
        public void Add(ICrm crm, bool topPriority = false)
        {
            Service.Add(crm, topPriority);
        }

        /// <summary>
        /// The listener is registered for one delivery method and target pair.
        /// </summary>
        public void Subscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener) 
            where TDeliveryMethod : ICrmDeliveryMethod 
            where TTarget : ICrmTarget
        {
            Service.Subscribe<TDeliveryMethod, TTarget>(listener);        
        }

        /// <summary>
        /// Removes by delivery method alone, without naming a listener or target.
        /// </summary>
        public void Unsubscribe<TDeliveryMethod>() 
            where TDeliveryMethod : ICrmDeliveryMethod
        {
            Service.Unsubscribe<TDeliveryMethod>();
        }

        /// <summary>
        /// Removes by listener alone, without naming a delivery method or target.
        /// </summary>
        public void Unsubscribe(Action<ICrmItem> listener)
        {
            Service.Unsubscribe(listener);
        }

        public void Unsubscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener) 
            where TDeliveryMethod : ICrmDeliveryMethod 
            where TTarget : ICrmTarget
        {
            Service.Unsubscribe<TDeliveryMethod, TTarget>(listener);
        }

        /// <summary>
        /// Registers for item removal rather than delivery, keyed the same way as Subscribe.
        /// </summary>
        public void SubscribeToRemoving<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget
        {
            Service.SubscribeToRemoving<TDeliveryMethod, TTarget>(listener);        
        }

        public void UnsubscribeFromRemoving<TDeliveryMethod>()
            where TDeliveryMethod : ICrmDeliveryMethod
        {
            Service.UnsubscribeFromRemoving<TDeliveryMethod>();
        }

        public void UnsubscribeFromRemoving(Action<ICrmItem> listener)
        {
            Service.UnsubscribeFromRemoving(listener);
        }

        public void UnsubscribeFromRemoving<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget
        {
            Service.UnsubscribeFromRemoving<TDeliveryMethod, TTarget>(listener);
        }

        /// <summary>
        /// These pending checks are read-only and come straight from the manager.
        /// </summary>
        public bool IsBannerCrmPending
        {
            get { return Service.IsBannerCrmPending; }
        }

        public bool IsQueuedCrmPending
        {
            get { return Service.IsQueuedCrmPending; } 
        }

        public bool IsTileCrmPending
        {
            get { return Service.IsTileCrmPending; }
        }
    }
}
