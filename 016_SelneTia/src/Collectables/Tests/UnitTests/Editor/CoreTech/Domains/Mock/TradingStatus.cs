/*
 * Carries the user's trading state: a duplicates balance and the time until the next trade, both
 * given as longs to the constructor. Both are exposed through getters only, so they keep the
 * values given at construction.
 */
using System;
using SelneTia.CyleBex.Collectables.Model;

namespace SelneTia.Collectables.Tests.UnitTests.Editor.CoreTech.Domains.Mock
{
    /// <summary>
    /// Encapsulates the state of trading for the current user.
    /// </summary>
    [Serializable]
    internal class TradingStatus : ITradingStatus
    {
        private readonly long _duplicatesBalance;
        private long _timeUntilNextTrade;

        public TradingStatus(long duplicatesBalance, long timeUntilNextTrade)
        {
            _duplicatesBalance = duplicatesBalance;
            _timeUntilNextTrade = timeUntilNextTrade;
        }

        public long DuplicateBalance
        {
            get { return _duplicatesBalance; }
        }

        public long TimeUntilNextTrade
        {
            get { return _timeUntilNextTrade; }
        }
    }
}
