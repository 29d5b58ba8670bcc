/*
 * Queues LiveOps items and raises PendingItem whenever a front item needs handling: once when the
 * queue goes from empty to non-empty, and again after each triggered item is removed while others
 * remain. Each queued item is watched through its OnTriggered event, which removes it from the
 * queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.Framework.Mvp.Models.LiveOps.Impl
{
    public class LiveOpsModel : Model, ILiveOpsModel
    {
        private readonly List<ILiveOpsItem> _pendingItems = new List<ILiveOpsItem>();

        public event Action PendingItem = delegate { };

        public bool HasPendingItem { get;  private set; }

        public ILiveOpsItem GetPendingItem()
        {
            // Throws on an empty queue; check HasPendingItem first.
            return _pendingItems[0];
        }

        public void QueueItem(ILiveOpsItem item)
        {
            item.OnTriggered += OnItemTriggered;
            _pendingItems.Add(item);

            if (!HasPendingItem)
            {
                HasPendingItem = true;
                PendingItem();
            }
        }

        private void OnItemTriggered(ILiveOpsItem item)
        {
            item.OnTriggered -= OnItemTriggered;
            _pendingItems.Remove(item);

            HasPendingItem = _pendingItems.Any();

            if (HasPendingItem)
            {
                PendingItem();
            }
        }

        public override void Reset()
        {
            base.Reset();
            _pendingItems.Clear();
            HasPendingItem = false;
        }
    }
}
