/*
 * Banner flavour of the immediate collection. It records at most one ready item per delivery
 * method. While disabled, it keeps at most one suspended item per delivery-method type.
 * Enumeration yields the ready items, then the suspended ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm.Impl.Items;

namespace SelneTia.CyleBex.Domains.Crm.Impl.Collections
{
    internal class CrmBannersCollection : CrmImmediateCollection, IEnumerable<CrmItem>
    {
        private readonly IDictionary<ICrmDeliveryMethod, CrmItem> _readyItems;
        private readonly IDictionary<Type, CrmItem> _suspendedItems;
        /// <summary>
        /// A live view of the dictionary values, so the base class sees the current suspended items
        /// without a copy being kept in step.
        /// </summary>
        private readonly ICollection<CrmItem> _suspendedValues;

        protected override ICollection<CrmItem> SuspendedItems
        {
            get { return _suspendedValues; }
        }

        public CrmBannersCollection(bool isEnabled, ICrmDeferredCall deferredCall)
            : base(isEnabled, deferredCall)
        {
            _readyItems = new Dictionary<ICrmDeliveryMethod, CrmItem>();
            _suspendedItems = new Dictionary<Type, CrmItem>();
            _suspendedValues = _suspendedItems.Values;
        }

        protected override void Show(CrmItem item)
        {
            // The first item for a delivery method stays recorded. A later item with the same
            // method is still shown but does not replace it.
            if (!_readyItems.ContainsKey(item.DeliveryMethod))
            {
                _readyItems[item.DeliveryMethod] = item;
            }
         
            // Guards against re-showing an item, for instance when suspended items are replayed on
            // enabling.
            if (!item.IsShown)
            {
                item.Show();
            }
        }

        protected override void SuspendFromAdd(CrmItem item)
        {
            // On add while disabled, the newest item of a type wins and the older one is disposed.
            var type = item.DeliveryMethod.GetType();
            if (_suspendedItems.ContainsKey(type))
            {
                _suspendedItems[type].Dispose();
            }

            _suspendedItems[type] = item;
        }

        /// <summary>
        /// The opposite of SuspendFromAdd: an existing suspended item of this type is kept and the
        /// incoming item is disposed.
        /// </summary>
        public override void Suspend(CrmItem item)
        {
            var type = item.DeliveryMethod.GetType();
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
            
            var deliveryMethod = item.DeliveryMethod;
            _readyItems.Remove(deliveryMethod);

            var type = deliveryMethod.GetType();
            CrmItem suspended;
            // Removes the suspended entry only if it is this very instance, so a newer item of the
            // same type survives.
            if (_suspendedItems.TryGetValue(type, out suspended) && ReferenceEquals(suspended, item))
            {
                _suspendedItems.Remove(type);
            }
        }

        public override bool IsEnabled
        {
            get
            {
                return base.IsEnabled;
            }
            set
            {
                // The base setter first shows or expires the suspended items; clearing afterwards
                // drops them from this collection.
                base.IsEnabled = value;
                if (IsEnabled)
                {
                    _suspendedItems.Clear();
                }
            }
        }

        /// <summary>
        /// Iterates the live dictionaries, so changing this collection mid-enumeration throws.
        /// </summary>
        public IEnumerator<CrmItem> GetEnumerator()
        {
            foreach (var pair in _readyItems)
            {
                yield return pair.Value;
            }

            foreach (var pair in _suspendedItems)
            {
                yield return pair.Value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
