/*
 * Keeps a bonus store in step with server data and drives bonus collection, refresh and local
 * notifications. The constructor subscribes to bonus lists, update notifications, configuration
 * and user changes, and each handler writes into the store model. Collect calls turn bonuses into
 * TypeString values for the Atlas service and raise a flag while they run, so bonus data arriving
 * meanwhile is merged instead of repopulating the store. Every bonus data or update notification
 * rebuilds local notifications, and update notifications can republish manual bonuses and win info
 * through the router.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Bonuses.v2;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Notifications;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Integration.User;

namespace SelneTia.CyleBex.Integration.Bonuses.v2.Impl
{
    internal class BonusService : BaseService<IBonusStoreWriter>, IBonusService
    {
        private IAtlasService _atlas;
        private INotificationsService _notifications;
        /// <summary>
        /// True from the start of a collect call until its promise settles; OnBonusData reads it to
        /// choose UpdateStore over PopulateStore.
        /// </summary>
        private bool _isCollecting;
        /// <summary>
        /// Ids of the alerts scheduled on the last run, kept so the next reschedule can cancel them
        /// first.
        /// </summary>
        private readonly List<int> _scheduledNotifications = new();
        private IDataRouterService _router;
        /// <summary>
        /// Last non-empty game account id from a user change, compared against win info before it
        /// is republished.
        /// </summary>
        private string _gameAccountId;

        public BonusService(IBonusStoreWriter model, IAtlasService atlas, IDataRouterService router, INotificationsService notifications, IUserService user)
            : base(model, atlas, router)
        {
            _router = router;
            _router.Subscribe<IEnumerable<IBonus>>(OnBonusData);

            user.UserChanged += OnPlayerData;
            
            _router.Subscribe<IBonusUpdateNotification>(OnBonusUpdateNotification);
            _router.Subscribe<IBonusConfiguration>(OnBonusConfiguration);
            _atlas = atlas;
            _notifications = notifications;
        }
        
        public IBonusStoreReader BonusStoreReader => Model;

        public IEnumerable<BonusType> BonusTypes { get; set; }

        public IPromise<IBonusesCollectedData> CollectBonus<T>() where T : class, IBonus
        {
            // Needs a bonus of type T in the store, since its TypeString is read directly; that
            // string is the identifier sent to the server.
            List<string> bonuses = new List<string>() { Model.GetBonusWithType<T>().TypeString };
            return CollectBonuses(bonuses);
        }

        public IPromise<IBonusesCollectedData> CollectBonus<T, U>() where T : class, IBonus where U : class, IBonus
        {
            List<string> bonuses = new List<string>
            {
                Model.GetBonusWithType<T>().TypeString,
                Model.GetBonusWithType<U>().TypeString
            };
            return CollectBonuses(bonuses);
        }

        public IPromise<IBonusesCollectedData> CollectBonus<T, U, V>() where T : class, IBonus where U : class, IBonus where V : class, IBonus
        {
            List<string> bonuses = new List<string>
            {
                Model.GetBonusWithType<T>().TypeString,
                Model.GetBonusWithType<U>().TypeString,
                Model.GetBonusWithType<V>().TypeString
            };
            return CollectBonuses(bonuses);
        }

        /// <summary>
        /// Types with no bonus in the store are dropped, so input with no matching types still
        /// sends an empty list to the server.
        /// </summary>
        public IPromise<IBonusesCollectedData> CollectBonuses(IEnumerable<BonusType> bonusTypes)
        {
            List<string> bonuses = new List<string>();
            foreach (BonusType type in bonusTypes)
            {
                IBonus bonus = Model.GetBonus(type);
                if (bonus != null)
                {
                    bonuses.Add(bonus.TypeString);
                }
            }

            return CollectBonuses(bonuses);
        }

        /// <summary>
        /// A null filter is passed on as null, while a non-null filter becomes a list of TypeString
        /// values; if none of its types are in the store that list is empty, which is a different
        /// request from null.
        /// </summary>
        public IPromise<IBonusesStatus> RefreshBonuses(IEnumerable<BonusType> filter)
        {
            IEnumerable<string> filterTypes = null;
            if (filter != null)
            {
                List<string> filterStrings = new List<string>();
                foreach (BonusType type in filter)
                {
                    IBonus bonus = Model.GetBonus(type);
                    if (bonus != null)
                    {
                        filterStrings.Add(bonus.TypeString);
                    }
                }

                filterTypes = filterStrings;
            }
            
            return _atlas.LoadBonusesStatus(filterTypes);
        }

        /// <summary>
        /// Data outside a collect call replaces the store and data during one updates it; either
        /// way notifications are rebuilt to match the new timers.
        /// </summary>
        internal void OnBonusData(IEnumerable<IBonus> bonuses)
        {
            if (_isCollecting)
            {
                Model.UpdateStore(bonuses);
            }
            else
            {
                Model.PopulateStore(bonuses);
            }

            ScheduleNotifications();
        }

        internal void OnBonusConfiguration(IBonusConfiguration config)
        {
            Model.Init(config);
        }
        
        private IPromise<IBonusesCollectedData> CollectBonuses(IEnumerable<string> bonuses)
        {
            // The flag is raised before the Atlas call so bonus data routed during the request
            // sees it; Finally clears it whether the call succeeds or fails.
            _isCollecting = true;
            IPromise<IBonusesCollectedData> bonusPromise =_atlas.CollectBonuses(bonuses);
            bonusPromise.Finally(() =>
            {
                _isCollecting = false;
            });

            return bonusPromise;
        }

        /// <summary>
        /// Cancels every id from the last run, then schedules one alert per scheduled bonus that
        /// still has time left; does nothing without a notifications service.
        /// </summary>
        private void ScheduleNotifications()
        {
            if (_notifications == null)
            {
                return;
            }
            
            foreach (int notificationId in _scheduledNotifications)
            {
                _notifications.CancelNotification(notificationId);
            }
            _scheduledNotifications.Clear();

            foreach (IScheduledBonus bonus in Model.EnumerateBonusWithType<IScheduledBonus>())
            {
                TimeSpan remainingTime = bonus.GetTimeRemaining();
                if (remainingTime.TotalSeconds > 0)
                {
                    int notificationId;

                    Dictionary<string, string> data = new Dictionary<string, string>
                    {
                        { "ref", bonus.NotificationRef != null ? bonus.NotificationRef : string.Empty }
                    };

                    // The delay is rounded up to whole seconds, e.g. 12.3 s remaining gives 13, so
                    // the alert does not fire before the bonus is ready; only ids from successful
                    // calls are kept.
                    if (_notifications.TryScheduleNotification(out notificationId, bonus.NotificationTitle, bonus.NotificationText, data, bonus.NotificationProfile, (int)Math.Ceiling(bonus.GetTimeRemaining().TotalSeconds), bonus.LocalisedNotificationTitle, bonus.LocalisedNotificationText))
                    {
                        _scheduledNotifications.Add(notificationId);
                    }
                }
            }
        }

        internal void OnPlayerData(IPlayer user)
        {
            if (!string.IsNullOrEmpty(user.GameAccountId))
            {
                _gameAccountId = user.GameAccountId;
            }

            ICashbackBonus cashbackBonus = Model.GetBonusWithType<ICashbackBonus>();
            // The balance is set only when the store holds a cashback bonus and the user data
            // carries a value.
            if (cashbackBonus != null && user.CashbackBalance != null)
            {
                cashbackBonus.SetBalance(user.CashbackBalance.Value);
            }
        }
        
        /// <summary>
        /// The store is updated first so that rescheduling reads the new timers.
        /// </summary>
        internal void OnBonusUpdateNotification(IBonusUpdateNotification notification)
        {
            Model.UpdateStore(notification.BonusesStatus.Bonuses);
            ScheduleNotifications();
            
            foreach (IBonus bonus in notification.BonusesStatus.Bonuses)
            {
                TryDispatchManualBonus(bonus);
            }
            
            // Win info is handled only when vault instances come with it, and is republished only
            // when its account differs from the current one and at least one prize asks for a win
            // popup.
            if (notification.WinInfo != null && notification.VaultInstances != null)
            {
                Model.UpdateStore(notification.VaultInstances);

                if (_gameAccountId != notification.WinInfo.User.GameAccountId &&
                    notification.WinInfo.Prizes.FirstOrDefault(arg => arg.ShowWinPopup) != null)
                {
                    _router.Publish(notification.WinInfo);
                }
            }
        }

        /// <summary>
        /// The || chain stops at the first TryPublish that returns true, so a bonus is published as
        /// at most one of the three manual types.
        /// </summary>
        private bool TryDispatchManualBonus(IBonus bonus)
        {
            return _router.TryPublish<IBonus, IManualOtherBonus>(bonus) ||
                   _router.TryPublish<IBonus, IManualVipDiscretionaryBonus>(bonus) ||
                   _router.TryPublish<IBonus, IManualVipWeeklyBonus>(bonus);
        }
    }
}
