/*
 * Tile flavour of the immediate collection. Suspended items sit in a plain list, so every one is
 * kept, unlike banners, which keep one per type. Remove drops an item from both the suspended list
 * and the offer-ID index.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Domains.Crm.Impl.Items;

namespace SelneTia.CyleBex.Domains.Crm.Impl.Collections
{
    internal class CrmTilesCollection : CrmImmediateCollection
    {
        private readonly List<CrmItem> _suspendedItems;

        protected override ICollection<CrmItem> SuspendedItems
        {
            get { return _suspendedItems; }
        }

        public CrmTilesCollection(bool isEnabled, ICrmDeferredCall deferredCall)
            : base(isEnabled, deferredCall)
        {
            _suspendedItems = new List<CrmItem>();
        }

        public override void Suspend(CrmItem item)
        {
            _suspendedItems.Add(item);
        }

        public override void Remove(CrmItem item)
        {
            if (_suspendedItems.Count > 0)
            {
                // List.Remove drops only the first matching entry.
                _suspendedItems.Remove(item);
            }

            // Also unindexes the offer; a missing key is a no-op.
            DictionaryOfItems.Remove(item.OfferId);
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
                    // Runs after the base setter has shown or expired each suspended tile.
                    _suspendedItems.Clear();
                }
            }
        }
    }
}
