/*
 * Base for CRM collections that show items on arrival, or after each item's own delay via the
 * deferred call, rather than one at a time. An item is shown only when the collection is enabled
 * and the item has listeners. Items without listeners wait for CheckItemsWithoutListeners. While
 * disabled, items go to the subclass's suspended store, and enabling later shows or expires them.
 * Items shown without delay are also indexed by offer ID.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Domains.Crm.Impl.Items;

namespace SelneTia.CyleBex.Domains.Crm.Impl.Collections
{
    internal abstract class CrmImmediateCollection : ICrmCollection
    {
        /// <summary>
        /// Only items added without a delay reach this index, and the first item per offer ID is
        /// kept.
        /// </summary>
        protected readonly IDictionary<string, CrmItem> DictionaryOfItems = new Dictionary<string, CrmItem>();

        private readonly ICrmDeferredCall _deferredCall;
        /// <summary>
        /// A set, so an item parked twice is held once.
        /// </summary>
        private readonly ICollection<CrmItem> _itemsWithoutListeners = new HashSet<CrmItem>();

        private bool _isEnabled;

        protected CrmImmediateCollection(bool isEnabled, ICrmDeferredCall deferredCall)
        {
            _isEnabled = isEnabled;
            _deferredCall = deferredCall;
        }

        public void Add(CrmItem item)
        {
            if (item.DeliveryMethod == null)
            {
                return;
            }

            var crm = item.Crm;
            if (crm.Delay > 0)
            {
                // Delay and expiry are seconds. Delay 60 with Expiration 30 expires the item at
                // once. A null or zero expiry is ignored.
                if (crm.Expiration.HasValue && crm.Expiration != 0 && !(crm.Delay < crm.Expiration)
                    || crm.ExpiryInPerUser.HasValue && crm.ExpiryInPerUser != 0 && !(crm.Delay < crm.ExpiryInPerUser))
                {
                    item.Expire();
                    return;
                }

                // The enabled and listener checks run when the callback fires, not now.
                _deferredCall.Execute(TimeSpan.FromSeconds(crm.Delay),
                    () =>
                    {
                        ShowIfEnabled(item);
                    });
                return;
            }

            ShowIfEnabled(item);
            TryAddToLocalDictionary(item);
        }

        private void TryAddToLocalDictionary(CrmItem item)
        {
            if (!DictionaryOfItems.ContainsKey(item.OfferId))
            {
                DictionaryOfItems.Add(item.OfferId, item);
            }
        }

        public bool TryGetItemByOfferId(string offerId, out CrmItem item)
        {
            return DictionaryOfItems.TryGetValue(offerId, out item);
        }

        public bool TryGetFirstItemLikeOfferId(string offerId, out CrmItem item)
        {
            item = null;
            // Returns the first key containing offerId as an ordinal substring, in dictionary
            // order; "abc" matches "xabcx".
            foreach (var pair in DictionaryOfItems)
            {
                if (pair.Key.Contains(offerId))
                {
                    item = pair.Value;
                    return true;
                }
            }

            return false;
        }

        private void ShowIfEnabled(CrmItem item)
        {
            if (_isEnabled)
            {
                if (item.HasListeners)
                {
                    Show(item);
                }
                else
                {
                    _itemsWithoutListeners.Add(item);
                }
            }
            else
            {
                SuspendFromAdd(item);
            }
        }

        protected virtual void Show(CrmItem item)
        {
            item.Show();
        }

        protected virtual void SuspendFromAdd(CrmItem item)
        {
            Suspend(item);
        }

        public void CheckItemsWithoutListeners()
        {
            if (_itemsWithoutListeners.Count <= 0)
            {
                return;
            }

            // Iterates a copy because the set is emptied in the loop. Items are shown directly,
            // without rechecking listeners or the enabled flag.
            foreach (var item in new HashSet<CrmItem>(_itemsWithoutListeners))
            {
                _itemsWithoutListeners.Remove(item);
                Show(item);
            }
        }

        public abstract void Remove(CrmItem item);

        public abstract void Suspend(CrmItem item);

        protected abstract ICollection<CrmItem> SuspendedItems { get; }

        public virtual bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // Set before replaying, so anything checking IsEnabled during Show sees true.
                _isEnabled = value;

                if (_isEnabled && SuspendedItems.Count > 0)
                {
                    var utcNow = DateTime.UtcNow;

                    // Works on a snapshot so the subclass collection may change while items are
                    // shown or expired.
                    foreach (var suspended in new List<CrmItem>(SuspendedItems))
                    {
                        if (utcNow > suspended.DeliveryDeadline)
                        {
                            suspended.Expire();
                        }
                        else
                        {
                            Show(suspended);
                        }
                    }
                }
            }
        }

        public bool HasSuspendedItems
        {
            // Also counts items still waiting for listeners.
            get { return SuspendedItems.Count > 0 || _itemsWithoutListeners.Count > 0; }
        }
    }
}
