/*
 * Wraps the latest subscription data and derives events from it: StatusChanged when the status
 * changes, and NextBillingDateReached and NextRewardReached from timers. Update saves the previous
 * billing date and reward interval, sets an absolute next-reward time, swaps in the new data and
 * reschedules the timers. It then raises StatusChanged if needed, and Updated last. With no data
 * the status reads as Inactive, so a first update carrying any other status raises StatusChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Inventory.Impl
{
    internal class Subscription : IMutableSubscription
    {
        private readonly ITime _time;
        private readonly IDeferredCallFactory _deferredCallFactory;

        private DataContracts.ISubscription _subscription;

        private DateTime? _currentBillingDate;
        private TimeSpan? _currentTimeToNextReward;
        private DateTime? _nextRewardTime;

        private IDeferredCall _nextBillingDateTimer;
        private IDeferredCall _nextRewardTimer;

        public event Action Updated;
        public SubscriptionStatus Status => _subscription?.Status ?? SubscriptionStatus.Inactive;

        public event Action StatusChanged;
        public DateTime? NextBillingDate => _subscription?.NextBillingDate;
        /// <summary>
        /// Counts down from the absolute time set in Update and is clamped to zero once passed. It
        /// is null until some update carries an interval.
        /// </summary>
        public TimeSpan? TimeToNextReward => !_nextRewardTime.HasValue
            ? (TimeSpan?)null
            : _nextRewardTime > _time.Now
                ? _nextRewardTime.Value - _time.Now
                : TimeSpan.Zero;

        public IEnumerable<IRecurringReward> RecurringRewards => _subscription?.RecurringRewards ?? Enumerable.Empty<IRecurringReward>();
        /// <summary>
        /// Needs a prior non-null Update, because _subscription is null until then.
        /// </summary>
        public int UserSubscriptionId => _subscription.UserSubscriptionId;

        public Subscription(ITime time, IDeferredCallFactory deferredCallFactory)
        {
            _time = time;
            _deferredCallFactory = deferredCallFactory;
        }

        /// <summary>
        /// Null input is ignored, which keeps the previous data, status and timers.
        /// </summary>
        public void Update(DataContracts.ISubscription subscription)
        {
            if (subscription == null)
            {
                return;
            }

            _currentBillingDate = _subscription?.NextBillingDate;
            // The old values are captured before the swap, so ScheduleEvents can detect changes.
            _currentTimeToNextReward = _subscription?.TimeToNextReward;

            if (subscription.TimeToNextReward != null)
            {
                _nextRewardTime = _time.Now + subscription.TimeToNextReward;
            }

            // Status is read before the swap because it is derived from _subscription.
            var previousStatus = Status;
            _subscription = subscription;
            ScheduleEvents();

            if (previousStatus != Status)
            {
                StatusChanged?.Invoke();
            }

            Updated?.Invoke();
        }

        private void ScheduleEvents()
        {
            // Only the date parts are compared. A billing date of today fires at once, a later
            // date fires after the whole-day difference between midnights, and a past date leaves
            // any existing timer running.
            if (_subscription?.NextBillingDate != null &&
                _currentBillingDate != _subscription?.NextBillingDate)
            {
                if (_subscription.NextBillingDate.Date >= _time.Now.Date)
                {
                    _nextBillingDateTimer?.Abort();

                    var timeFromNow = _subscription.NextBillingDate.Date - _time.Now.Date;

                    if (timeFromNow == TimeSpan.Zero)
                    {
                        NextBillingDateReached?.Invoke();
                    }
                    else
                    {
                        _nextBillingDateTimer = _deferredCallFactory.Execute(
                            timeFromNow,
                            () => NextBillingDateReached?.Invoke());
                    }
                }
            }

            if (_subscription?.TimeToNextReward != null &&
                _currentTimeToNextReward != _subscription?.TimeToNextReward)
            {
                // Restarted only when the interval differs from the previous data's. A zero
                // interval fires at once, otherwise the raw interval is used as the delay.
                _nextRewardTimer?.Abort();
                if (_subscription?.TimeToNextReward == TimeSpan.Zero)
                {
                    NextRewardReached?.Invoke();
                    return;
                }

                _nextRewardTimer = _deferredCallFactory.Execute(
                    _subscription.TimeToNextReward.Value,
                    () => NextRewardReached?.Invoke());
            }
        }

        public event Action NextBillingDateReached;

        public event Action NextRewardReached;

        /// <summary>
        /// Uses the full time of day, unlike the billing timer, which counts whole days. It needs
        /// data to be loaded.
        /// </summary>
        public TimeSpan RemainingTime => _subscription.NextBillingDate > _time.Now
            ? _subscription.NextBillingDate - _time.Now
            : TimeSpan.Zero;

        public string ProductId => _subscription?.ProductId;

        public string CatalogId => _subscription?.CatalogId;
    }
}
