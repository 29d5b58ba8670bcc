/*
 * Computes a retry delay that doubles with each retry, starting from a base time, with the retry
 * count capped at a clamp value.
 */
using System;

namespace SelneTia.CyleBex.Infrastructure.Reconnect {
    public class ExponentialEscalationStrategy : IEscalationStrategy {

        private readonly double _baseTimeSec;
        private readonly int _clamp;
        public ExponentialEscalationStrategy(double baseTimeSec, int clamp) {
            _baseTimeSec = baseTimeSec;
            _clamp = clamp;
        }

        public TimeSpan TimeForRetry(int numRetries) {
            if(numRetries > _clamp) {
                numRetries = _clamp;
            }

            // With base 1.5 and clamp 4, retry 1 waits 1.5s and retry 3 waits 6s; retry 10 is
            // clamped to 4 and waits 12s. A count of zero or less gives no delay.
            return TimeSpan.FromSeconds(numRetries <= 0 ? 0.0 : Math.Pow(2.0, numRetries - 1) * _baseTimeSec);
        }
    }
}
