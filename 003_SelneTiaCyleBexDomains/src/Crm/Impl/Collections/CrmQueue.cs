/*
 * Shows CRM items one at a time, in the order kept by CrmItem comparison. The queue is trimmed to
 * a limit and expired items are dropped. Show picks the first due item with listeners. After the
 * current item is removed, Start waits the configured interval before the next. Items not yet due
 * make Show schedule a recheck at the nearest delivery time. HasSuspendedItems reports when due
 * items could not be shown.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Domains.Crm.Impl.Items;

namespace SelneTia.CyleBex.Domains.Crm.Impl.Collections
{
    internal class CrmQueue : ICrmCollection
    {
        private readonly int _limit;
        private readonly TimeSpan _interval;

        private readonly List<CrmItem> _queue;
        private readonly ICrmDeferredCall _deferredCall;

        private CrmItem _current;
        private bool _isTiming;
        private bool _isEnabled;

        /// <summary>
        /// The limit must be positive, and the interval is seconds, which may be zero.
        /// </summary>
        public CrmQueue(int limit, int interval, bool isEnabled, ICrmDeferredCall deferredCall)
        {
            if (limit <= 0)
            {
                throw new ArgumentException("Crm queue limit should be greater than zero.");
            }

            if (interval < 0)
            {
                throw new ArgumentException("Crm queue interval time should not be less than zero.");
            }

            _limit = limit;
            _interval = TimeSpan.FromSeconds(interval);
            _isEnabled = isEnabled;
            _deferredCall = deferredCall;

            _queue = new List<CrmItem>();
        }

        public void Add(CrmItem item)
        {
            Log.Debug(this, "Queueing crm, offer ID: {0}", item.Crm.OfferId);

            // When no equal element exists, BinarySearch returns the complement of the insertion
            // point. For example, -3 becomes index 2, keeping the list sorted.
            var index = _queue.BinarySearch(item);
            _queue.Insert(~index, item);

            // Trims before showing, so an item cut off by the limit is never shown.
            Limit();
            Show();
        }

        private void Show()
        {
            HasSuspendedItems = false;

            // Nothing new while an item is on screen, the interval timer runs, or the queue is
            // empty.
            if (_current != null || _isTiming || _queue.Count == 0)
            {
                return;
            }

            var utcNow = DateTime.UtcNow;
            RemoveExpired(utcNow);

            var hasOnlyItemsWithoutListeners = false;
            var smallestDelay = TimeSpan.MaxValue;

            // Queue order decides priority. Items not yet due only feed smallest delay.
            foreach (var item in _queue)
            {
                if (utcNow < item.ScheduledDeliveryTime)
                {
                    var delay = item.ScheduledDeliveryTime - utcNow;
                    if (smallestDelay > delay)
                    {
                        smallestDelay = delay;
                    }

                    continue;
                }

                if (item.HasListeners)
                {
                    if (_isEnabled)
                    {
                        _current = item;
                        item.Show();
                    }
                    else
                    {
                        // While disabled, a due item with listeners only raises the flag; no
                        // recheck is scheduled.
                        HasSuspendedItems = true;
                    }

                    return;
                }

                // A due item without listeners is skipped; a later due item may still be shown.
                hasOnlyItemsWithoutListeners = true;
            }

            HasSuspendedItems = hasOnlyItemsWithoutListeners;

            if (smallestDelay < TimeSpan.MaxValue)
            {
                ScheduleShow(smallestDelay);
            }
        }

        private void ScheduleShow(TimeSpan delay)
        {
            _deferredCall.Execute(delay, ShowAfterDelay);
        }

        /// <summary>
        /// Clears the timing flag first, because Show returns early while it is set.
        /// </summary>
        private void ShowAfterDelay()
        {
            _isTiming = false;
            Show();
        }

        public void Suspend(CrmItem crm)
        {
            HasSuspendedItems = true;
            // The flag is set in every case. The current slot is freed only when the queue is
            // disabled and this item is current.
            if (_isEnabled || crm != _current)
            {
                return;
            }

            _current = null;
        }

        public void CheckItemsWithoutListeners()
        {
            Show();
        }

        public void Remove(CrmItem crm)
        {
            // Only the current item is removed here; removing it starts the interval before the
            // next show.
            if (crm != _current)
            {
                return;
            }

            _queue.Remove(crm);
            _current = null;
            Start();
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                if (_isEnabled)
                {
                    Show();
                }
            }
        }

        private void Limit()
        {
            // Expired items are dropped first, then the tail beyond the limit. With limit 3 and
            // five items, one of them expired, one tail item is cut.
            var count = _queue.Count;
            if (count <= _limit)
            {
                return;
            }

            RemoveExpired(DateTime.UtcNow);
            count = _queue.Count;
            if (count > _limit)
            {
                _queue.RemoveRange(_limit, count - _limit);
            }
        }

        /// <summary>
        /// Compacts in place, keeping survivors in order; the item on screen, wherever it sits, is
        /// never expired here.
        /// </summary>
        private void RemoveExpired(DateTime currentTime)
        {
            var i = 0;
            var j = i;

            for (; i < _queue.Count; i++)
            {
                if (!ReferenceEquals(_queue[i], _current) && currentTime > _queue[i].DeliveryDeadline)
                {
                    _queue[i].Expire();
                    continue;
                }

                // [A, B, C] with B expired copies C into slot 1, then removes the tail.
                _queue[j++] = _queue[i];
            }

            if (j < _queue.Count)
            {
                _queue.RemoveRange(j, _queue.Count - j);
            }
        }

        private void Start()
        {
            if (_isTiming)
            {
                return;
            }

            // Blocks Show until ShowAfterDelay runs after the interval.
            _isTiming = true;
            ScheduleShow(_interval);
        }

        /// <summary>
        /// Written by Show on each pass and by Suspend.
        /// </summary>
        public bool HasSuspendedItems { get; private set; }
    }
}
