/*
 * Tile CRMs need no ready bookkeeping, so this collection keeps only a list of suspended items.
 * Unlike banners, it retains every suspended tile, including several of the same delivery-method
 * type, and replays them all in insertion order when the collection is re-enabled.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Domain.Crm.Impl.Items;

namespace SelneTia.CyleBex.Domain.Crm.Impl.Collections
{
    internal class CrmTilesCollection : CrmImmediateCollection
    {
        private readonly List<CrmItem> _suspendedItems;

        public CrmTilesCollection(bool isEnabled, ICrmDeferredCall deferredCall)
            : base(isEnabled, deferredCall)
        {
            _suspendedItems = new List<CrmItem>();
        }

        protected override ICollection<CrmItem> SuspendedItems
        {
            get
            {
                return _suspendedItems;
            }
        }

        public override void Suspend(CrmItem item)
        {
            _suspendedItems.Add(item);
        }

        public override void Remove(CrmItem item)
        {
            if (_suspendedItems.Count > 0)
            {
                _suspendedItems.Remove(item);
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
                base.IsEnabled = value;

                if (IsEnabled)
                {
                    // Runs after the base setter has already shown or expired every suspended
                    // tile.
                    _suspendedItems.Clear();
                }
            }
        }
    }
}
