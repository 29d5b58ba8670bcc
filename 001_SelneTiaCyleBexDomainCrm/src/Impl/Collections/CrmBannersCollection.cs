/*
 * Keeps banner CRMs in two maps: shown items keyed by their delivery-method instance, and
 * suspended items keyed by delivery-method type, so at most one banner per type waits while the
 * collection is disabled. The base class decides when to show or suspend an item. The overrides
 * here record the item, resolve duplicates and, on removal, drop it from whichever map holds it.
 * Enumeration yields the shown items first, then the suspended ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Crm.Impl.Items;

namespace SelneTia.CyleBex.Domain.Crm.Impl.Collections
{
    internal class CrmBannersCollection : CrmImmediateCollection, IEnumerable<CrmItem>
    {
        private readonly IDictionary<ICrmDeliveryMethod, CrmItem> _readyItems;
        private readonly IDictionary<Type, CrmItem> _suspendedItems;
        /// <summary>
        /// A live view of the dictionary's values, handed to the base class so that its count and
        /// snapshot always reflect the current suspended items.
        /// </summary>
        private readonly ICollection<CrmItem> _suspendedValues;

        public CrmBannersCollection(bool isEnabled, ICrmDeferredCall deferredCall)
            : base(isEnabled, deferredCall)
        {
            _readyItems = new Dictionary<ICrmDeliveryMethod, CrmItem>();
            _suspendedItems = new Dictionary<Type, CrmItem>();
            _suspendedValues = _suspendedItems.Values;
        }

        protected override ICollection<CrmItem> SuspendedItems
        {
            get
            {
                return _suspendedValues;
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so a second item with the same delivery-method
        /// instance is logged and not shown; only the first one stays ready.
        /// </summary>
        protected override void Show(CrmItem item)
        {
            try
            {
                _readyItems.Add(item.DeliveryMethod, item);
            }
            catch
            {
                Log.Error(this, "Crm with the same delivery method instance has been already shown.");
                return;
            }

            item.Show();
        }

        /// <summary>
        /// The newest item wins here: when an item of the same type is already suspended, the older
        /// one is disposed and replaced.
        /// </summary>
        protected override void SuspendFromAdd(CrmItem item)
        {
            var type = item.DeliveryMethod.GetType();

            if (_suspendedItems.ContainsKey(type))
            {
                _suspendedItems[type].Dispose();
            }

            _suspendedItems[type] = item;
        }

        /// <summary>
        /// Here the oldest item wins instead: if a suspended item of this type exists, the incoming
        /// item is disposed. The ready entry is removed only when it maps to this very item.
        /// </summary>
        public override void Suspend(CrmItem item)
        {
            var type = item.DeliveryMethod.GetType();
            ((ICollection<KeyValuePair<ICrmDeliveryMethod, CrmItem>>)_readyItems).Remove(new KeyValuePair<ICrmDeliveryMethod, CrmItem>(item.DeliveryMethod, item));

            if (_suspendedItems.ContainsKey(type))
            {
                item.Dispose();
            }
            else
            {
                _suspendedItems.Add(type, item);
            }
        }

        public override void Remove(CrmItem item)
        {
            if (item.DeliveryMethod == null)
            {
                return;
            }

            var method = item.DeliveryMethod;
            _readyItems.Remove(method);
            // The key-value removal below deletes the suspended entry only when it holds this
            // item, not another banner of the same type.
            var type = method.GetType();
            ((ICollection<KeyValuePair<Type, CrmItem>>)_suspendedItems).Remove(new KeyValuePair<Type, CrmItem>(type, item));
        }

        public override bool IsEnabled
        {
            get
            {
                return base.IsEnabled;
            }
            set
            {
                base.IsEnabled = value;

                if (IsEnabled)
                {
                    // The base setter has already shown or expired every suspended item, so the
                    // map is emptied afterwards.
                    _suspendedItems.Clear();
                }
            }
        }

        public IEnumerator<CrmItem> GetEnumerator()
        {
            foreach (var entry in _readyItems)
            {
                yield return entry.Value;
            }

            foreach (var entry in _suspendedItems)
            {
                yield return entry.Value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
