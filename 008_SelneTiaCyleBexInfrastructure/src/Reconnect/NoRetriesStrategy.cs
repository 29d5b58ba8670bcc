/*
 * Retry policy that refuses a retry for every retry count.
 */
namespace SelneTia.CyleBex.Infrastructure.Reconnect {
    public class NoRetriesStrategy : IRetryStrategy {
        public bool ShouldRetry(int numRetries) {
            return false;
        }
    }
}
