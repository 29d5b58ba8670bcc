/*
 * Keeps the local bonus store in step with server data and turns scheduled bonuses into local
 * notifications. The constructor subscribes five handlers on the data router, which is how bonus
 * lists, player data and server notifications arrive; collecting and status refresh go out through
 * the Atlas service. While a collect request is pending, _isCollecting makes incoming bonus lists
 * merge into the store instead of repopulating it. Bonus data and bonus update notifications both
 * reschedule notifications from scratch, and update notifications also republish each bonus
 * through the first manual bonus dispatcher that accepts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Bonuses;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Notifications;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.Bonuses.Impl
{
    internal class BonusService : IBonusService
    {
        private IAtlasService _atlas;
        private BonusManager _bonusManager = new BonusManager();
        private INotificationsService _notifications;
        /// <summary>
        /// A single flag, not a counter: overlapping collects share it and the first one to settle
        /// clears it.
        /// </summary>
        private bool _isCollecting = false;
        /// <summary>
        /// Tried in list order for each bonus; the first that returns true ends the search for that
        /// bonus.
        /// </summary>
        private readonly IList<Func<IBaseBonus, bool>> _bonusDispatchers;
        private IDataRouterService _router;
        /// <summary>
        /// Last non-empty account id from player data; null until then, so before player data
        /// arrives every reward win compares as another player's.
        /// </summary>
        private string _gameAccountId;
        /// <summary>
        /// Ids returned by successful schedule calls, kept so the next reschedule can cancel them.
        /// </summary>
        private List<int> _scheduledNotifications = new List<int>();

        public BonusService(IAtlasService atlas, IDataRouterService router, INotificationsService notifications)
        {
            _router = router;
            _router.Subscribe<IEnumerable<IBaseBonus>>(OnBonusData);
            _router.Subscribe<IPlayer>(OnPlayerData);
            _router.Subscribe<ILevelUpBonusNotification>(OnLevelUpNotification);
            _router.Subscribe<IBonusUpdateNotification>(OnBonusUpdateNotification);
            _router.Subscribe<IRewardBonusInfoNotification>(OnRewardBonusInfoNotification);

            _atlas = atlas;
            _notifications = notifications;

            // Each entry publishes the bonus as one manual bonus type.
            _bonusDispatchers = new List<Func<IBaseBonus, bool>>()
            {
                _router.TryPublish<IBaseBonus, IManualOtherBonus>,
                _router.TryPublish<IBaseBonus, IManualVipDiscretionaryBonus>,
                _router.TryPublish<IBaseBonus, IManualVipWeeklyBonus>
            };
        }

        public event EventHandler<LevelUpBonusEventArgs> LevelUpBonusReceived;

        public IEnumerable<BonusType> BonusTypes { get; set; }

        public IBonusStoreReader BonusStoreReader
        {
            get { return _bonusManager.StoreReader; }
        }

        /// <summary>
        /// Each overload maps its type parameters to the TypeString of the stored bonus of that
        /// type, in parameter order, and sends them through CollectBonuses.
        /// </summary>
        public IPromise<IBonusesCollectedData> CollectBonus<T>()
            where T : class, IBaseBonus
        {
            var bonuses = new List<string>()
            {
                BonusStoreReader.GetBonusWithType<T>().TypeString
            };

            return CollectBonuses(bonuses);
        }

        public IPromise<IBonusesCollectedData> CollectBonus<T,U>()
            where T : class,IBaseBonus
            where U : class,IBaseBonus
        {
            var bonuses = new List<string>()
            {
                BonusStoreReader.GetBonusWithType<T>().TypeString,
                BonusStoreReader.GetBonusWithType<U>().TypeString
            };

            return CollectBonuses(bonuses);
        }

        public IPromise<IBonusesCollectedData> CollectBonus<T, U, V>()
            where T : class,IBaseBonus
            where U : class,IBaseBonus
            where V : class,IBaseBonus
        {
            var bonuses = new List<string>()
            {
                BonusStoreReader.GetBonusWithType<T>().TypeString,
                BonusStoreReader.GetBonusWithType<U>().TypeString,
                BonusStoreReader.GetBonusWithType<V>().TypeString
            };

            return CollectBonuses(bonuses);
        }

        /// <summary>
        /// The flag is raised before the request so bonus data arriving during it is merged;
        /// callers get the Atlas promise itself, not the one returned by Finally.
        /// </summary>
        private IPromise<IBonusesCollectedData> CollectBonuses(IEnumerable<string> bonuses)
        {
            _isCollecting = true;
            var p = _atlas.CollectBonuses(bonuses);
            p.Finally(() =>
            {
                _isCollecting = false;
            });
            return p;
        }

        /// <summary>
        /// A null filter sends null to LoadBonusesStatus, while a filter sends a list; filter types
        /// with no stored bonus are skipped. For a filter of A and B where only A is stored, the
        /// list holds just A's TypeString, and if none are stored it is empty.
        /// </summary>
        public IPromise<IBonusesStatus> RefreshBonuses(IEnumerable<BonusType> filter)
        {
            IEnumerable<string> bonusTypes = null;
            if (filter != null)
            {
                var types = new List<string>();
                foreach (var type in filter)
                {
                    var b = _bonusManager.StoreReader.GetBonus(type);
                    if (b == null)
                        continue;
                    types.Add(b.TypeString);
                }
                bonusTypes = types;
            }
            return _atlas.LoadBonusesStatus(bonusTypes);
        }

        /// <summary>
        /// Merges during a collect and repopulates otherwise; either way the notification schedule
        /// is rebuilt afterwards.
        /// </summary>
        public void OnBonusData(IEnumerable<IBaseBonus> bonuses)
        {
            if (_isCollecting)
            {
                _bonusManager.UpdateStore(bonuses);
            }
            else
            {
                _bonusManager.PopulateStore(bonuses);
            }

            ScheduleNotifications();
        }

        /// <summary>
        /// Cancels every tracked notification, then schedules one for each scheduled bonus with
        /// time left. The delay is rounded up, so 12.3 seconds remaining becomes 13, and a null
        /// NotificationRef is sent as an empty string. Only schedules that succeed are tracked for
        /// the next cancel.
        /// </summary>
        private void ScheduleNotifications()
        {
            if (_notifications == null)
                return;

            foreach (var item in _scheduledNotifications)
            {
                _notifications.CancelNotification(item);
            }
            _scheduledNotifications.Clear();

            foreach (var bonus in BonusStoreReader.EnumerateBonusWithType<IBaseScheduledBonus>())
            {
                // Bonuses already due or expired get no notification.
                if (bonus.TimeRemaining.TotalSeconds > 0)
                {
                    int notif;
                    var userInfo = new Dictionary<string, string>{
                        {"ref", bonus.NotificationRef == null? string.Empty: bonus.NotificationRef}};
                    if (_notifications.TryScheduleNotification(
                        out notif,
                        bonus.NotificationTitle,
                        bonus.NotificationText,
                        userInfo,
                        bonus.NotificationProfile,
                        (int)Math.Ceiling(bonus.TimeRemaining.TotalSeconds)))
                    {
                        _scheduledNotifications.Add(notif);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void OnLevelUpNotification(ILevelUpBonusNotification notification)
        {
            if (LevelUpBonusReceived != null)
            {
                LevelUpBonusReceived(this, new LevelUpBonusEventArgs(notification));
            }
        }

        /// <summary>
        /// An empty account id keeps the previous one. Only the first stored bonus with the
        /// cashback extension gets the balance, and only when the player data carries one.
        /// </summary>
        public void OnPlayerData(IPlayer user)
        {
            if (!string.IsNullOrEmpty(user.GameAccountId))
            {
                _gameAccountId = user.GameAccountId;
            }

            ICashbackBonusExtension cashback = BonusStoreReader.EnumerateBonusWithType<IBaseBonus>().OfType<ICashbackBonusExtension>().FirstOrDefault();
            if (cashback != null)
            {
                if (user.CashbackBalance != null)
                {
                    cashback.Balance = user.CashbackBalance.Value;
                }
            }
        }

        /// <summary>
        /// The store and the notification schedule are updated before dispatch, so listeners
        /// reached through the router already see the new state. Each bonus goes to at most one
        /// dispatcher.
        /// </summary>
        public void OnBonusUpdateNotification(IBonusUpdateNotification notification)
        {
            _bonusManager.UpdateStore(notification.BonusesStatus.Bonuses.OfType<IBaseBonus>());
            ScheduleNotifications();
            foreach (var bonus in notification.BonusesStatus.Bonuses.OfType<IBaseBonus>())
            {
                foreach (var dispatcher in _bonusDispatchers)
                {
                    if (dispatcher(bonus))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The vault instances are merged into the store whether or not the win is published.
        /// </summary>
        public void OnRewardBonusInfoNotification(IRewardBonusInfoNotification notification)
        {
            _bonusManager.UpdateStore(notification.VaultInstances);

            // someone else won it.
            if (_gameAccountId != notification.WinInfo.User.GameAccountId)
            {
                _router.Publish(notification.WinInfo);
            }
        }
    }
}
