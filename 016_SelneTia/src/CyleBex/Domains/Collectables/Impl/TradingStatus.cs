/*
 * Keeps the user's duplicate balance and the time of the next allowed trade, both refreshed from
 * server data. Updated is raised only when a stored value actually changes.
 */
using System;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Types;

namespace SelneTia.CyleBex.Domains.Collectables.Impl
{
    internal class TradingStatus : IMutableTradingStatus
    {
        private long _duplicateBalance;
        private DateTime _nextTradeTime;
        private readonly ITime _time;

        public TradingStatus(ITime time)
        {
            _time = time;
        }

        public event Action Updated;

        public long DuplicateBalance
        {
            get { return _duplicateBalance; }
        }

        public DateTime NextTradeTime
        {
            get { return _nextTradeTime; }
        }

        public void Update(SelneTia.CyleBex.Collectables.Model.ITradingStatus data)
        {
            // Both fields are compared before notifying, so a call that changes both raises
            // Updated once.
            bool hasChanged = false;
            if (_duplicateBalance != data.DuplicateBalance)
            {
                hasChanged = true;
                _duplicateBalance = data.DuplicateBalance;
            }

            // The server sends seconds remaining, which are turned into an absolute time from the
            // current clock: 90 seconds at a reading of 10:00:00 gives 10:01:30. Because Now moves
            // between calls, the same seconds sent later give a different time and count as a
            // change.
            var nextTradeTime = _time.Now + TimeSpan.FromSeconds(data.TimeUntilNextTrade);
            if (_nextTradeTime != nextTradeTime)
            {
                hasChanged = true;
                _nextTradeTime = nextTradeTime;
            }

            if (hasChanged)
            {
                NotifyUpdated();
            }
        }

        /// <summary>
        /// A box-opening response carries only the balance, so the next trade time stays as it was.
        /// </summary>
        public void Update(IOpenedBoxResponse openedBoxResponse)
        {
            if (_duplicateBalance != openedBoxResponse.DuplicateBalance)
            {
                this._duplicateBalance = openedBoxResponse.DuplicateBalance;
                NotifyUpdated();
            }
        }

        private void NotifyUpdated()
        {
            if (Updated != null)
            {
                Updated.Invoke();
            }
        }
    }
}
