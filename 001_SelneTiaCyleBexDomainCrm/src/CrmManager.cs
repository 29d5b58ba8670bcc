/*
 * Serves as the public entry point of the CRM domain. The constructor takes the downloader, logger
 * and deferred-call collaborators from the configuration, then builds the state machine and the
 * store of collections, which items reach through the internal properties. Add hands a CRM to
 * CrmItemFactory, and items later call back into Show and Remove to notify listeners. Listeners
 * live in two maps, one for ready and one for removal notifications, each keyed first by
 * delivery-method type and then by target type, and each slot holds one multicast delegate. The
 * enabled and pending properties only forward to the store and its collections.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Crm.Impl.Collections;
using SelneTia.CyleBex.Domain.Crm.Impl.Items;

namespace SelneTia.CyleBex.Domain.Crm
{
    public class CrmManager : ICrmManager
    {
        /// <summary>
        /// Ready listeners, laid out as delivery-method type to target type to combined delegate;
        /// Show reads this map.
        /// </summary>
        private readonly IDictionary<Type, IDictionary<Type, Action<ICrmItem>>> _crmReadyListeners = new Dictionary<Type, IDictionary<Type, Action<ICrmItem>>>();
        /// <summary>
        /// Removal listeners with the same layout; Remove reads this map.
        /// </summary>
        private readonly IDictionary<Type, IDictionary<Type, Action<ICrmItem>>> _crmRemovingListeners = new Dictionary<Type, IDictionary<Type, Action<ICrmItem>>>();

        public CrmManager(CrmConfiguration configuration)
        {
            Downloader = configuration.AssetDownloader;
            ActionLogger = configuration.ActionLogger;
            DeferredCall = configuration.DeferredCall;
            StateMachine = new Impl.CrmStateMachine();
            // CrmStore throws ArgumentException when configuration.DeferredCall is null, so a
            // manager cannot be built without a deferred-call service.
            Store = new CrmStore(configuration);

            if (configuration.AvailableFor.HasValue)
            {
                // DefaultExpiration is static, so this value applies to every CrmItem in the
                // process, including the items of other managers.
                CrmItem.DefaultExpiration = configuration.AvailableFor.Value;
            }
        }

        internal CrmStore Store { get; private set; }
        internal ICrmAssetsDownloader Downloader { get; private set; }
        internal ICrmActionLogger ActionLogger { get; private set; }
        internal ICrmDeferredCall DeferredCall { get; private set; }
        internal Impl.CrmStateMachine StateMachine { get; private set; }

        public bool IsEnabled
        {
            get
            {
                return Store.IsEnabled;
            }
            set
            {
                // Propagates to the queue, banners and tiles collections; turning it on can show
                // or expire their suspended items during this call.
                Store.IsEnabled = value;
            }
        }

        public bool IsQueueEnabled
        {
            get
            {
                return Store.Queue.IsEnabled;
            }
            set
            {
                Store.Queue.IsEnabled = value;
            }
        }

        public bool IsBannersCollectionEnabled
        {
            get
            {
                return Store.BannersCollection.IsEnabled;
            }
            set
            {
                Store.BannersCollection.IsEnabled = value;
            }
        }

        public bool IsTilesCollectionEnabled
        {
            get
            {
                return Store.TilesCollection.IsEnabled;
            }
            set
            {
                Store.TilesCollection.IsEnabled = value;
            }
        }

        public void Add(ICrm crm, bool topPriority = false)
        {
            // The factory's result is discarded; a CrmBannerItem, for example, adds itself to the
            // banners collection in its own constructor, and that is what shows or suspends it.
            CrmItemFactory.Create(crm, this, topPriority);
        }

        public void Subscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget
        {
            var deliveryType = typeof(TDeliveryMethod);
            var targetType = typeof(TTarget);
            IDictionary<Type, Action<ICrmItem>> listeners;

            // A second subscription for the same pair is combined into the existing multicast
            // delegate, so both listeners run on each Show, in subscription order.
            if (_crmReadyListeners.ContainsKey(deliveryType))
            {
                listeners = _crmReadyListeners[deliveryType];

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
                listeners = new Dictionary<Type, Action<ICrmItem>>();
                _crmReadyListeners[deliveryType] = listeners;
                listeners[targetType] = listener;
            }
        }

        /// <summary>
        /// Drops every ready listener of this delivery method for all target types at once.
        /// </summary>
        public void Unsubscribe<TDeliveryMethod>()
            where TDeliveryMethod : ICrmDeliveryMethod
        {
            _crmReadyListeners.Remove(typeof(TDeliveryMethod));
        }

        /// <summary>
        /// Removes this listener from every delivery-method and target slot in which it appears.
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
        /// Listeners fire only when the item's stored DeliveryMethodType and TargetType equal the
        /// subscribed type arguments exactly, because the types are compared as dictionary keys;
        /// with no matching slot, nothing happens.
        /// </summary>
        internal void Show(CrmItem item)
        {
            if (_crmReadyListeners.ContainsKey(item.DeliveryMethodType))
            {
                var listeners = _crmReadyListeners[item.DeliveryMethodType];

                if (listeners.ContainsKey(item.TargetType))
                {
                    listeners[item.TargetType](item);
                }
            }
        }

        public void SubscribeToRemoving<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget
        {
            var deliveryType = typeof(TDeliveryMethod);
            var targetType = typeof(TTarget);
            IDictionary<Type, Action<ICrmItem>> listeners;

            if (_crmRemovingListeners.ContainsKey(deliveryType))
            {
                listeners = _crmRemovingListeners[deliveryType];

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
                listeners = new Dictionary<Type, Action<ICrmItem>>();
                _crmRemovingListeners[deliveryType] = listeners;
                listeners[targetType] = listener;
            }
        }

        /// <summary>
        /// Removes all removal listeners of this delivery method, for every target type.
        /// </summary>
        public void UnsubscribeFromRemoving<TDeliveryMethod>()
            where TDeliveryMethod : ICrmDeliveryMethod
        {
            _crmRemovingListeners.Remove(typeof(TDeliveryMethod));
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
        /// Delegate subtraction removes the last occurrence of the listener from each slot; a slot
        /// that ends up empty is deleted, so Show and Remove never invoke a null delegate. Inner
        /// dictionaries that become empty stay in the outer map.
        /// </summary>
        private static void Unsubscribe(Action<ICrmItem> listener, IDictionary<Type, IDictionary<Type, Action<ICrmItem>>> listeners)
        {
            foreach (var crmListeners in listeners)
            {
                // Iterates over a copy, because removing a key from the dictionary being
                // enumerated would make the enumerator throw.
                foreach (var crmListener in new Dictionary<Type, Action<ICrmItem>>(crmListeners.Value))
                {
                    crmListeners.Value[crmListener.Key] -= listener;

                    if (crmListeners.Value[crmListener.Key] == null)
                    {
                        crmListeners.Value.Remove(crmListener.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Touches only the single slot for TDeliveryMethod and TTarget; a missing delivery entry
        /// or target entry makes the call a no-op.
        /// </summary>
        private static void Unsubscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener, IDictionary<Type, IDictionary<Type, Action<ICrmItem>>> listeners)
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget
        {
            var deliveryType = typeof(TDeliveryMethod);

            if (listeners.ContainsKey(deliveryType))
            {
                var targetType = typeof(TTarget);
                var crmListeners = listeners[deliveryType];

                if (crmListeners.ContainsKey(targetType))
                {
                    crmListeners[targetType] -= listener;

                    if (crmListeners[targetType] == null)
                    {
                        crmListeners.Remove(targetType);
                    }
                }
            }
        }

        /// <summary>
        /// Each pending flag forwards that collection's HasSuspendedItems, which is true while its
        /// suspended set is non-empty.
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
        /// Items call this to notify removal listeners; CrmBannerItem does so when its expiration
        /// timer fires. Like Show, it needs an exact type match, and it does not itself take the
        /// item out of any collection.
        /// </summary>
        internal void Remove(CrmItem item)
        {
            if (_crmRemovingListeners.ContainsKey(item.DeliveryMethodType))
            {
                var listeners = _crmRemovingListeners[item.DeliveryMethodType];

                if (listeners.ContainsKey(item.TargetType))
                {
                    listeners[item.TargetType](item);
                }
            }
        }
    }
}
