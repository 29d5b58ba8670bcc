/*
 * Coordinates CRM offers. It takes its helper objects from a configuration, creates items through
 * CrmItemFactory, and hands items to listeners keyed first by delivery-method type and then by
 * target type. OnConfiguration must run before Subscribe, the enable flags or the pending
 * properties, because Store is created there and is null before that. Ready listeners are called
 * from Show and removing listeners from Remove. Exceptions thrown by listeners go to
 * InvocationError and are not rethrown. Cachable offers are kept in the cache together with the
 * time they were first shown, so they can be restored until their per-user expiry runs out.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm.Impl;
using SelneTia.CyleBex.Domains.Crm.Impl.Collections;
using SelneTia.CyleBex.Domains.Crm.Impl.Items;

namespace SelneTia.CyleBex.Domains.Crm
{
    public class CrmManager : ICrmManager
    {
        private readonly ITime _time;
        private readonly ICrmCache _crmCache;

        /// <summary>
        /// Replaced by OnConfiguration on each call. Any member that reads it throws
        /// NullReferenceException before the first configuration.
        /// </summary>
        internal CrmStore Store { get; private set; }
        internal ICrmAssetsDownloader Downloader { get; private set; }
        internal ICrmAdsLoader AdsLoader { get; private set; }
        internal ICrmIframeLoader IframeLoader { get; private set; }
        internal ICrmActionLogger ActionLogger { get; private set; }
        internal ICrmDeferredCall DeferredCall { get; private set; }
        internal CrmStateMachine StateMachine { get; private set; }

        /// <summary>
        /// Receives exceptions thrown by ready or removing listeners. If nothing is subscribed, the
        /// exception is dropped.
        /// </summary>
        public event Action<Exception> InvocationError;
        /// <summary>
        /// The outer key is the delivery-method type and the inner key is the target type. Each
        /// value is one multicast delegate that combines every listener subscribed for that pair.
        /// </summary>
        private readonly IDictionary<Type, IDictionary<Type, Action<ICrmItem>>> _crmReadyListeners = new Dictionary<Type, IDictionary<Type, Action<ICrmItem>>>();
        /// <summary>
        /// Same layout as the ready listeners, but these are called from Remove.
        /// </summary>
        private readonly IDictionary<Type, IDictionary<Type, Action<ICrmItem>>> _crmRemovingListeners = new Dictionary<Type, IDictionary<Type, Action<ICrmItem>>>();

        public CrmManager(ITime time, ICrmCache crmCache)
        {
            if (time == null)
            {
                throw new ArgumentNullException("time");
            }

            if (crmCache == null)
            {
                throw new ArgumentNullException("crmCache");
            }

            _time = time;
            _crmCache = crmCache;
        }

        /// <summary>
        /// Re-adds cached offers that are still within their per-user expiry, counted from the
        /// recorded shown time and inclusive at the boundary. For example, an offer shown at 10:00
        /// with ExpiryInPerUser 3600 is restored up to and including 11:00. Offers without a
        /// per-user expiry are not re-added here.
        /// </summary>
        private void RestoreCrmFromCache()
        {
            foreach (var crmAndShownTime in _crmCache.Crms)
            {
                var crm = crmAndShownTime.Item1;
                var shownTime = crmAndShownTime.Item2;
                if (crm.ExpiryInPerUser != null &&
                    shownTime + TimeSpan.FromSeconds(crm.ExpiryInPerUser.Value) >= _time.Now)
                {
                    Add(crm, shownTime);
                }
            }
        }

        /// <summary>
        /// Assigns all helper objects, a new state machine and a new store on every call, so
        /// calling it again replaces the earlier store and its items.
        /// </summary>
        public void OnConfiguration(CrmConfiguration configuration)
        {
            Downloader = configuration.AssetDownloader;
            AdsLoader = configuration.AdsLoader;
            IframeLoader = configuration.IframeLoader;
            ActionLogger = configuration.ActionLogger;
            DeferredCall = configuration.DeferredCall;

            StateMachine = new CrmStateMachine();
            Store = new CrmStore(configuration);

            // Changes the static default, which affects every CrmItem, not just the ones owned by
            // this manager.
            if (configuration.AvailableFor != null)
            {
                CrmItem.DefaultExpiration = configuration.AvailableFor.Value;
            }

            IsConfigured = true;

            // Runs after Store and the helper objects are assigned, so the items created during
            // restore see this configuration.
            RestoreCrmFromCache();
        }

        public bool IsConfigured { get; private set; }

        /// <summary>
        /// This property and the other enable flags below forward to Store and its collections, so
        /// they need OnConfiguration first.
        /// </summary>
        public bool IsEnabled
        {
            get { return Store.IsEnabled; }
            set { Store.IsEnabled = value; }
        }

        public bool IsQueueEnabled
        {
            get { return Store.Queue.IsEnabled; }
            set { Store.Queue.IsEnabled = value; }
        }

        public bool IsBannersCollectionEnabled
        {
            get { return Store.BannersCollection.IsEnabled; }
            set { Store.BannersCollection.IsEnabled = value; }
        }

        public bool IsTilesCollectionEnabled
        {
            get { return Store.TilesCollection.IsEnabled; }
            set { Store.TilesCollection.IsEnabled = value; }
        }

        /// <summary>
        /// If the offer is already cached, its recorded shown time is passed on, so adding it again
        /// keeps the original time. A new offer gets null.
        /// </summary>
        public void Add(ICrm crm, bool topPriority = false)
        {
            DateTime? shownTime = null;
            if (_crmCache.Exists(crm.OfferId))
            {
                // The null-conditional operator covers a cache that reports the offer exists but
                // returns null for it.
                shownTime = _crmCache.Get(crm.OfferId)?.Item2;
            }

            CrmItemFactory.Create(crm, this, topPriority, _time, shownTime);
        }

        /// <summary>
        /// Called only by RestoreCrmFromCache. Restored offers are never top priority and always
        /// carry their cached shown time.
        /// </summary>
        private void Add(ICrm crm, DateTime shownTime)
        {
            CrmItemFactory.Create(crm, this, false, _time, shownTime);
        }

        /// <summary>
        /// Combines the listener into the delegate for its (delivery, target) pair. Subscribing the
        /// same delegate twice makes it run twice for each Show.
        /// </summary>
        public void Subscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget
        {
            var targetType = typeof(TTarget);
            var deliveryType = typeof(TDeliveryMethod);

            if (_crmReadyListeners.ContainsKey(deliveryType))
            {
                var listeners = _crmReadyListeners[deliveryType];

                if (listeners.ContainsKey(targetType))
                {
                    listeners[targetType] += listener;
                }
                else
                {
                    listeners[targetType] = listener;
                }
            }
            else
            {
                _crmReadyListeners[deliveryType] = new Dictionary<Type, Action<ICrmItem>>();
                _crmReadyListeners[deliveryType][targetType] = listener;
            }

            // Lets the store react to a new listener. Because it uses Store, subscribing before
            // configuration throws.
            Store.CheckItemsWithoutListeners();
        }

        /// <summary>
        /// Drops every ready listener for this delivery type across all targets. Removing listeners
        /// are left untouched.
        /// </summary>
        public void Unsubscribe<TDeliveryMethod>()
            where TDeliveryMethod : ICrmDeliveryMethod
        {
            _crmReadyListeners.Remove(typeof(TDeliveryMethod));
        }

        /// <summary>
        /// Removes the delegate from every delivery and target pair of the ready listeners.
        /// </summary>
        public void Unsubscribe(Action<ICrmItem> listener)
        {
            Unsubscribe(listener, _crmReadyListeners);
        }

        public void Unsubscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget
        {
            Unsubscribe<TDeliveryMethod, TTarget>(listener, _crmReadyListeners);
        }

        /// <summary>
        /// For cachable items, stores the offer with its first shown time: an existing cache entry
        /// keeps its time, otherwise the current time is used. It then calls the combined delegate
        /// for the item's delivery and target types. If one listener throws, the later listeners in
        /// that delegate are skipped and the exception goes to InvocationError.
        /// </summary>
        internal void Show(CrmItem item)
        {
            if (item.ShouldCache)
            {
                var shownTime = _time.Now;
                if (_crmCache.Exists(item.OfferId))
                {
                    shownTime = _crmCache.Get(item.OfferId).Item2;
                }
                _crmCache.Store(item.Crm, shownTime);
            }

            if (_crmReadyListeners.ContainsKey(item.DeliveryMethodType))
            {
                var targetListeners = _crmReadyListeners[item.DeliveryMethodType];
                if (targetListeners.ContainsKey(item.TargetType))
                {
                    try
                    {
                        targetListeners[item.TargetType](item);
                    }
                    catch (Exception ex)
                    {
                        OnInvocationError(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Raises InvocationError. When there is no subscriber, the exception is discarded.
        /// </summary>
        protected virtual void OnInvocationError(Exception e)
        {
            if (InvocationError != null)
            {
                InvocationError(e);
            }
        }

        /// <summary>
        /// Same bookkeeping as Subscribe, but for the removing listeners and without the store
        /// check, so it works before configuration.
        /// </summary>
        public void SubscribeToRemoving<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget
        {
            var targetType = typeof (TTarget);
            var deliveryType = typeof (TDeliveryMethod);

            if (_crmRemovingListeners.ContainsKey(deliveryType))
            {
                var listeners = _crmRemovingListeners[deliveryType];

                if (listeners.ContainsKey(targetType))
                {
                    listeners[targetType] += listener;
                }
                else
                {
                    listeners[targetType] = listener;
                }
            }
            else
            {
                _crmRemovingListeners[deliveryType] = new Dictionary<Type, Action<ICrmItem>>();
                _crmRemovingListeners[deliveryType][targetType] = listener;
            }
        }

        public void UnsubscribeFromRemoving<TDeliveryMethod>()
            where TDeliveryMethod : ICrmDeliveryMethod
        {
            _crmRemovingListeners.Remove(typeof (TDeliveryMethod));
        }

        public void UnsubscribeFromRemoving(Action<ICrmItem> listener)
        {
            Unsubscribe(listener, _crmRemovingListeners);
        }

        public void UnsubscribeFromRemoving<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget
        {
            Unsubscribe<TDeliveryMethod, TTarget>(listener, _crmRemovingListeners);
        }

        /// <summary>
        /// Loops over a copy of each inner dictionary because entries are removed during the loop,
        /// and removing from a dictionary being enumerated would throw. Delegate subtraction
        /// removes the last occurrence of the listener. A target entry is deleted once its delegate
        /// becomes null, but empty delivery entries stay.
        /// </summary>
        private static void Unsubscribe(Action<ICrmItem> listener, IDictionary<Type, IDictionary<Type, Action<ICrmItem>>> listeners)
        {
            foreach (var deliveryListeners in listeners)
            {
                foreach (var targetListeners in new Dictionary<Type, Action<ICrmItem>>(deliveryListeners.Value))
                {
                    deliveryListeners.Value[targetListeners.Key] -= listener;

                    if (deliveryListeners.Value[targetListeners.Key] == null)
                    {
                        deliveryListeners.Value.Remove(targetListeners.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Affects only the named (delivery, target) pair. If that pair is not registered, it does
        /// nothing.
        /// </summary>
        private static void Unsubscribe<TDeliveryMethod, TTarget>(
            Action<ICrmItem> listener,
            IDictionary<Type, IDictionary<Type, Action<ICrmItem>>> listeners
        )
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget
        {
            var deliveryType = typeof(TDeliveryMethod);

            if (listeners.ContainsKey(deliveryType))
            {
                var targetType = typeof(TTarget);
                var targetListeners = listeners[deliveryType];

                if (targetListeners.ContainsKey(targetType))
                {
                    targetListeners[targetType] -= listener;

                    if (targetListeners[targetType] == null)
                    {
                        targetListeners.Remove(targetType);
                    }
                }
            }
        }

        /// <summary>
        /// This property and the next two report whether the store's queue or collections hold
        /// suspended items.
        /// </summary>
        public bool IsQueuedCrmPending
        {
            get { return Store.Queue.HasSuspendedItems; }
        }

        public bool IsBannerCrmPending
        {
            get { return Store.BannersCollection.HasSuspendedItems; }
        }

        public bool IsTileCrmPending
        {
            get { return Store.TilesCollection.HasSuspendedItems; }
        }

        /// <summary>
        /// Removes a cachable offer from the cache first, then notifies the removing listeners.
        /// Their exceptions go to InvocationError just as in Show.
        /// </summary>
        internal void Remove(CrmItem item)
        {
            if (item.ShouldCache)
            {
                _crmCache.Remove(item.Crm);
            }

            if (_crmRemovingListeners.ContainsKey(item.DeliveryMethodType))
            {
                var targetListeners = _crmRemovingListeners[item.DeliveryMethodType];
                if (targetListeners.ContainsKey(item.TargetType))
                {
                    try
                    {
                        targetListeners[item.TargetType](item);
                    }
                    catch (Exception ex)
                    {
                        if (InvocationError != null)
                        {
                            OnInvocationError(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when a ready listener exists for both the item's delivery type and its target
        /// type. An empty delivery entry left behind by Unsubscribe gives false.
        /// </summary>
        internal bool HasListenersFor(CrmItem item)
        {
            return _crmReadyListeners.ContainsKey(item.DeliveryMethodType)
                   && _crmReadyListeners[item.DeliveryMethodType].ContainsKey(item.TargetType);
        }
    }
}
