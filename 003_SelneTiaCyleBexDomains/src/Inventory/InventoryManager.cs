/*
 * Keeps the current drip packages and subscriptions in two maps keyed by their server ids, and
 * reconciles each incoming full set against what is already held. Each Update creates a mutable
 * item for any id not seen before, pushes the incoming data into every item in the set, and drops
 * held items whose ids are absent. It then raises Updated, the matching Added event and the
 * matching Removed event, in that order. Items that stay in the set keep the same instances across
 * calls, so listeners see them change in place. Clear empties both maps without raising any event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.Domains.Inventory.Impl;

namespace SelneTia.CyleBex.Domains.Inventory {
    public class InventoryManager : IInventoryWriter, IInventoryReader {
        private readonly ITime _time;
        private readonly IDeferredCallFactory _deferredCallFactory;
        /// <summary>
        /// Keyed by UserSubscriptionId; the value is the long-lived mutable item that each Update
        /// refreshes.
        /// </summary>
        private readonly IDictionary<int, IMutableSubscription> _subscriptions = new Dictionary<int, IMutableSubscription>();
        /// <summary>
        /// Keyed by UserRecurringRewardId, and otherwise managed the same way as _subscriptions.
        /// </summary>
        private readonly IDictionary<int, IMutableDripPackage> _dripPackages = new Dictionary<int, IMutableDripPackage>();

        public IEnumerable<IDripPackage> DripPackages {
            get {
                // Cast returns a lazy view over the live dictionary, so enumerating it later
                // reflects whatever Update has done since.
                return _dripPackages.Values.Cast<IDripPackage>();
            }
        }

        public IEnumerable<ISubscription> Subscriptions {
            get {
                return _subscriptions.Values.Cast<ISubscription>();
            }
        }

        public event Action Updated;

        public event Action<IEnumerable<IDripPackage>> DripPackagesAdded;

        public event Action<IEnumerable<IDripPackage>> DripPackagesRemoved;

        public event Action<IEnumerable<ISubscription>> SubscriptionsAdded;

        public event Action<IEnumerable<ISubscription>> SubscriptionsRemoved;

        public InventoryManager(ITime time, IDeferredCallFactory deferredCallFactory) {
            _time = time;
            _deferredCallFactory = deferredCallFactory;
        }

        public void Update(IEnumerable<DataContracts.IDripPackage> dripPackages) {
            if (dripPackages == null) {
                return;
            }

            bool needsUpdate = false;
            var added = new List<IDripPackage>();
            // Starts as a snapshot of every held item. Each incoming id is struck off, so whatever
            // is left must be removed. Example: held {1,2,3} and incoming {2,4} give added [4] and
            // removed [1,3].
            var removed = _dripPackages.Values.ToList();

            foreach (var dripPackage in dripPackages) {
                if (dripPackage == null) {
                    continue;
                }

                // A duplicate id in the input updates the same item twice and is added only once.
                if (!_dripPackages.ContainsKey(dripPackage.UserRecurringRewardId)) {
                    var impl = new DripPackage(_time, _deferredCallFactory);
                    _dripPackages[dripPackage.UserRecurringRewardId] = impl;
                    added.Add(impl);
                }

                // New items are put in the added list before their data is set, but the events
                // fire only after the loop, so listeners always see populated items.
                _dripPackages[dripPackage.UserRecurringRewardId].Update(dripPackage);
                // Any non-null entry sets this, even if no data changed. An empty or all-null set
                // leaves it false, yet every held item is still removed below, so only
                // DripPackagesRemoved fires.
                needsUpdate = true;

                removed.Remove(_dripPackages[dripPackage.UserRecurringRewardId]);
            }

            // Updated and DripPackagesAdded fire before removal, so handlers of those events still
            // see the outgoing items in DripPackages.
            if (needsUpdate) {
                var handler = Updated;

                if (handler != null) {
                    handler();
                }
            }

            if (added.Any()) {
                var handler = DripPackagesAdded;

                if (handler != null) {
                    handler(added);
                }
            }

            if (removed.Any()) {
                foreach (var element in removed) {
                    // Uses the id the item holds from its last Update, which is the key it was
                    // stored under.
                    _dripPackages.Remove(element.UserRecurringRewardId);
                }

                var handler = DripPackagesRemoved;

                if (handler != null) {
                    handler(removed.Cast<IDripPackage>());
                }
            }
        }

        /// <summary>
        /// Mirrors the drip package Update, keyed by UserSubscriptionId and raising the
        /// subscription events.
        /// </summary>
        public void Update(IEnumerable<DataContracts.ISubscription> subscriptions) {
            if (subscriptions == null) {
                return;
            }

            bool needsUpdate = false;
            var added = new List<ISubscription>();
            var removed = _subscriptions.Values.ToList();

            foreach (var subscription in subscriptions) {
                if (subscription == null) {
                    continue;
                }

                if (!_subscriptions.ContainsKey(subscription.UserSubscriptionId)) {
                    var impl = new Subscription(_time, _deferredCallFactory);
                    _subscriptions[subscription.UserSubscriptionId] = impl;
                    added.Add(impl);
                }

                _subscriptions[subscription.UserSubscriptionId].Update(subscription);
                needsUpdate = true;

                removed.Remove(_subscriptions[subscription.UserSubscriptionId]);
            }

            if (needsUpdate) {
                var handler = Updated;

                if (handler != null) {
                    handler();
                }
            }

            if (added.Any()) {
                var handler = SubscriptionsAdded;

                if (handler != null) {
                    handler(added);
                }
            }

            if (removed.Any()) {
                foreach (var element in removed) {
                    _subscriptions.Remove(element.UserSubscriptionId);
                }

                var handler = SubscriptionsRemoved;

                if (handler != null) {
                    handler(removed.Cast<ISubscription>());
                }
            }
        }

        /// <summary>
        /// No Removed events are raised here, so listeners are not told which items disappeared.
        /// </summary>
        public void Clear() {
            _subscriptions.Clear();
            _dripPackages.Clear();
        }
    }
}
