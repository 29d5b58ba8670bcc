/*
 * Exposes the bonus service to a Unity scene as a component that forwards its IBonusService
 * members to one shared BonusService. The Service getter builds that instance on first use through
 * CoreTechSingleton.GetOrAddSingletonObject, taking the Atlas, data router and notifications
 * services from sibling components that the RequireComponent attributes add. Awake reads Service,
 * so the build happens when the object wakes rather than at the first bonus call. The Debug
 * methods push data straight into the concrete service's handlers without going through the
 * router.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Bonuses;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Bonuses.Impl;
using SelneTia.CyleBex.Integration.Notifications;
using SelneTia.CyleBex.Integration.Routing;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Bonuses
{
    [RequireComponent(typeof(NotificationsComponent))]
    [RequireComponent(typeof(AtlasComponent))]
    [RequireComponent(typeof(DataRouterComponent))]
    public sealed class BonusComponent : MonoBehaviour, IBonusService
    {
         /// <summary>
         /// Caches whatever the singleton lookup returns, so later reads skip the lookup.
         /// </summary>
         private IBonusService _service;

        /// <summary>
        /// Assigned only inside the factory lambda below, so it stays null until a factory has
        /// actually run.
        /// </summary>
        public static IBonusService Component { get; private set; }

        /// <summary>
        /// Handlers attach to the underlying service, so the sender they receive is the
        /// BonusService, not this component.
        /// </summary>
        public event EventHandler<LevelUpBonusEventArgs> LevelUpBonusReceived
        {
            add { Service.LevelUpBonusReceived += value; }
            remove { Service.LevelUpBonusReceived -= value; }
        }

        public IBonusService Service
        {
            get
            {
                return _service ?? (_service = CoreTechSingleton.GetOrAddSingletonObject(() =>
                {
                    var atlas = GetComponent<AtlasComponent>().Service;
                    var router = GetComponent<DataRouterComponent>().Service;
                    var notifications = GetComponent<NotificationsComponent>().Service;

                    // The assignment sets the static Component and also yields the value the
                    // factory returns.
                    return Component = new BonusService(atlas, router,notifications);

                }));
            }
        }

        /// <summary>
        /// Reading Service here is what builds the service and its router subscriptions.
        /// </summary>
        void Awake()
        {
            Log.Info(Service, "Initializing Bonus service");
        }

        public IBonusStoreReader BonusStoreReader
        {
            get { return Service.BonusStoreReader; }
        }

        public IPromise<IBonusesCollectedData> CollectBonus<T>()
            where T : class,IBaseBonus
        {
            return Service.CollectBonus<T>();
        }

        public IPromise<IBonusesCollectedData> CollectBonus<T, U>()
            where T : class,IBaseBonus
            where U : class,IBaseBonus
        {
            return Service.CollectBonus<T,U>();
        }

        public IPromise<IBonusesCollectedData> CollectBonus<T, U, V>()
            where T : class,IBaseBonus
            where U : class,IBaseBonus
            where V : class,IBaseBonus
        {
            return Service.CollectBonus<T,U,V>();
        }

        public IPromise<IBonusesStatus> RefreshBonuses(IEnumerable<BonusType> filter = null)
        {
            return Service.RefreshBonuses(filter);
        }

        /// <summary>
        /// These three methods do nothing when Service is some other IBonusService than
        /// BonusService.
        /// </summary>
        public void DebugOnPlayerData(IPlayer user)
        {
            var s = Service as BonusService;
            if (s != null)
            {
                s.OnPlayerData(user);
            }
        }

        public void DebugOnBonusData(IEnumerable<IBaseBonus> bonuses)
        {
            var s = Service as BonusService;
            if (s != null)
            {
                s.OnBonusData(bonuses);
            }
        }

        public void DebugOnLevelUpNotification(ILevelUpBonusNotification notification)
        {
            var s = Service as BonusService;
            if(s != null)
            {
                s.OnLevelUpNotification(notification);
            }
        }
    }
}
