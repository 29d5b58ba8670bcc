/*
 * Retry policy that permits retries only up to a configured count.
 */
namespace SelneTia.CyleBex.Infrastructure.Reconnect {
    public class MaxRetriesStrategy : IRetryStrategy {

        private readonly int _maxRetries;
        public MaxRetriesStrategy(int maxRetries) {
            _maxRetries = maxRetries;
        }

        #region IRetryStrategy implementation

        public bool ShouldRetry(int numRetries) {
            // The bound is inclusive: with a max of 3, counts 0 through 3 are allowed and 4 is
            // refused.
            return numRetries <= _maxRetries;
        }

        #endregion
    }
}
