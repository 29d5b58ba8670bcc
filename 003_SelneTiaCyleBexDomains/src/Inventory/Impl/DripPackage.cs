/*
 * Wraps the latest drip-package data and turns its dates into events. Update saves the previous
 * expiry and reward interval, converts the new reward interval into an absolute time from now,
 * swaps in the new data, reschedules the timers and raises Updated. ScheduleEvents restarts a
 * timer only when its value changed. An expiry dated today fires Expired at once, and a zero
 * reward interval fires NextRewardReached at once instead of scheduling it. Time-based properties
 * read the injected clock on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Inventory.Impl
{
    internal class DripPackage : IMutableDripPackage
    {
        private readonly ITime _time;
        private readonly IDeferredCallFactory _deferredCallFactory;

        private DataContracts.IDripPackage _dripPackage;

        private DateTime? _currentExpiryDate;
        private TimeSpan? _currentTimeToNextReward;
        private DateTime? _nextRewardTime;

        private IDeferredCall _nextRewardTimer;
        private IDeferredCall _expiryDateTimer;

        public event Action Updated;
        public event Action Expired;
        /// <summary>
        /// Counts down from the absolute time set in Update and is clamped to zero once that time
        /// passes. It is null until some update carries an interval. For example, a 5-minute
        /// interval received at 12:00 reads 3 minutes at 12:02.
        /// </summary>
        public TimeSpan? TimeToNextReward => !_nextRewardTime.HasValue
            ? (TimeSpan?)null
            : _nextRewardTime > _time.Now
                ? _nextRewardTime.Value - _time.Now
                : TimeSpan.Zero;

        public IEnumerable<IRecurringReward> RecurringRewards =>
            _dripPackage?.RecurringRewards ?? Enumerable.Empty<IRecurringReward>();

        /// <summary>
        /// This property and the next one need a prior non-null Update, because _dripPackage is
        /// null until then.
        /// </summary>
        public int RecurringRewardId => _dripPackage.RecurringRewardId;

        public int UserRecurringRewardId => _dripPackage.UserRecurringRewardId;

        public DripPackage(ITime time, IDeferredCallFactory deferredCallFactory)
        {
            _time = time;
            _deferredCallFactory = deferredCallFactory;
        }

        public void Update(DataContracts.IDripPackage dripPackage)
        {
            if (dripPackage == null)
            {
                return;
            }

            // The old values are captured before the data is replaced, so that ScheduleEvents can
            // tell whether they changed.
            _currentExpiryDate = _dripPackage?.ExpiryDate;
            _currentTimeToNextReward = _dripPackage?.TimeToNextReward;

            // When the new data has no interval, the previous absolute reward time is kept.
            if (dripPackage.TimeToNextReward != null)
            {
                _nextRewardTime = _time.Now + dripPackage.TimeToNextReward;
            }

            _dripPackage = dripPackage;

            ScheduleEvents();

            Updated?.Invoke();
        }

        private void ScheduleEvents()
        {
            // Only the date parts are compared. The delay counts whole days between midnights: at
            // 15:00 on day 1 with expiry on day 3, the delay is 2 days, so it fires at 15:00 on
            // day 3. A past expiry schedules nothing and leaves any existing timer running.
            if (_dripPackage?.ExpiryDate != null &&
                _currentExpiryDate != _dripPackage?.ExpiryDate)
            {
                if (_dripPackage.ExpiryDate.Date >= _time.Now.Date)
                {
                    _expiryDateTimer?.Abort();

                    var timeFromNow = _dripPackage.ExpiryDate.Date - _time.Now.Date;

                    if (timeFromNow == TimeSpan.Zero)
                    {
                        Expired?.Invoke();
                    }
                    else
                    {
                        _expiryDateTimer = _deferredCallFactory.Execute(
                            timeFromNow,
                            () => Expired?.Invoke());
                    }
                }
            }

            // The delay is the raw interval from the data, not the absolute time computed in
            // Update. An unchanged interval keeps the old timer.
            if (_dripPackage?.TimeToNextReward != null &&
                _currentTimeToNextReward != _dripPackage?.TimeToNextReward)
            {
                _nextRewardTimer?.Abort();
                if (_dripPackage?.TimeToNextReward == TimeSpan.Zero)
                {
                    NextRewardReached?.Invoke();
                    return;
                }
                _nextRewardTimer = _deferredCallFactory.Execute(
                    _dripPackage.TimeToNextReward.Value,
                    () => NextRewardReached?.Invoke());
            }
        }

        public event Action NextRewardReached;

        /// <summary>
        /// Zero before the creation time, and also zero with no data loaded, because comparing with
        /// a null value gives false.
        /// </summary>
        public TimeSpan ElapsedTime => _time.Now > _dripPackage?.CreatedAt
            ? _time.Now - _dripPackage.CreatedAt
            : TimeSpan.Zero;

        public TimeSpan RemainingTime => _dripPackage.ExpiryDate > _time.Now
            ? _dripPackage.ExpiryDate - _time.Now
            : TimeSpan.Zero;

        /// <summary>
        /// The fraction of the package's lifetime still left. For example, a 10-day package with 4
        /// days left gives 0.4. Expiry at or before creation gives 0, which avoids dividing by
        /// zero.
        /// </summary>
        public float PercentRemaining => _dripPackage.ExpiryDate <= _dripPackage.CreatedAt
            ? 0
            : (float)RemainingTime.Ticks / (_dripPackage.ExpiryDate - _dripPackage.CreatedAt).Ticks;
    }
}
