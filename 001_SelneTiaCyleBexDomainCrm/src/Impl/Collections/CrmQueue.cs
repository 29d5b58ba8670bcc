/*
 * Keeps queued offer items sorted by rank and shows at most one at a time. Add inserts in
 * CompareTo order, trims the list to the limit and tries to show. Show drops expired items, then
 * shows the first item whose ReadyTime has passed, or schedules a retry for the nearest one. After
 * the current item is removed, the fixed interval must pass before the next show, which _isTiming
 * tracks.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Domain.Crm.Impl.Items;

namespace SelneTia.CyleBex.Domain.Crm.Impl.Collections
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

        public CrmQueue(int limit, int interval, bool isEnabled, ICrmDeferredCall deferredCall)
        {
            if (limit <= 0) throw new ArgumentException("Crm queue limit should be greater than zero.");
            if (interval < 0) throw new ArgumentException("Crm queue interval time should not be less than zero.");

            _limit = limit;
            _interval = TimeSpan.FromSeconds(interval);
            _isEnabled = isEnabled;
            _deferredCall = deferredCall;
            _queue = new List<CrmItem>();
        }

        public void Add(CrmItem item)
        {
            Log.Debug(this, "Queueing crm, offer ID: {0}", item.Crm.OfferId);

            // CompareTo ends on the unique item Id, so a new item never matches and the complement
            // of the result is its insertion point, keeping the list sorted.
            var foundIndex = _queue.BinarySearch(item);
            _queue.Insert(~foundIndex, item);
            Limit();
            Show();
        }

        private void Show()
        {
            HasSuspendedItems = false;
            // Nothing new is shown while an item is on show or while the interval after a removal
            // is running.
            if (_current != null || _isTiming || _queue.Count == 0) return;

            var now = DateTime.UtcNow;
            RemoveExpired(now);

            TimeSpan nearestTime = TimeSpan.MaxValue;
            foreach (var item in _queue)
            {
                if (now < item.ReadyTime)
                {
                    var sleepTime = item.ReadyTime - now;
                    if (nearestTime > sleepTime) nearestTime = sleepTime;
                }
                else
                {
                    // The first ready item in ranking order decides the outcome. While disabled
                    // nothing is shown, and the flag tells callers an item is waiting.
                    if (_isEnabled)
                    {
                        _current = item;
                        item.Show();
                    }
                    else
                    {
                        HasSuspendedItems = true;
                    }
                    return;
                }
            }

            // No item was ready, so wake when the soonest becomes ready; items ready in 30 s and
            // 10 s schedule a retry after 10 s.
            if (nearestTime < TimeSpan.MaxValue) ScheduleShow(nearestTime);
        }

        private void ScheduleShow(TimeSpan delay)
        {
            _deferredCall.Execute(delay, ShowAfterDelay);
        }

        private void ShowAfterDelay()
        {
            _isTiming = false;
            Show();
        }

        public void Suspend(CrmItem crm)
        {
            HasSuspendedItems = true;
            // Freeing the slot lets Show pick this or another item again once the queue is
            // enabled.
            if (!_isEnabled && crm == _current) _current = null;
        }

        public void Remove(CrmItem crm)
        {
            // Only the item on show is taken out, which starts the interval; for any other item
            // this returns at once.
            if (crm != _current) return;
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
                if (_isEnabled) Show();
            }
        }

        private void Limit()
        {
            int count = _queue.Count;
            if (count <= _limit) return;
            RemoveExpired(DateTime.UtcNow);
            count = _queue.Count;
            // The tail holds the lowest-ranked items, so with a limit of 3 and four live items the
            // last-ranked one is dropped.
            if (count > _limit) _queue.RemoveRange(_limit, count - _limit);
        }

        private void RemoveExpired(DateTime currentTime)
        {
            // The item on show is kept even if expired, wherever it sits.
            int i = 0;
            int index = i;

            for (; i < _queue.Count; i++)
            {
                if (_queue[i] != _current && currentTime > _queue[i].ExpirationTime)
                {
                    _queue[i].Expire();
                }
                else
                {
                    _queue[index++] = _queue[i];
                }
            }

            if (index < _queue.Count) _queue.RemoveRange(index, _queue.Count - index);
        }

        private void Start()
        {
            // Allows only one interval wait at a time; ShowAfterDelay clears the flag.
            if (_isTiming) return;
            _isTiming = true;
            ScheduleShow(_interval);
        }

        public bool HasSuspendedItems { get; private set; }
    }
}
