/*
 * Retry policy that permits a retry for every retry count.
 */
namespace SelneTia.CyleBex.Infrastructure.Reconnect {
    public class InfiniteRetriesStrategy : IRetryStrategy {
        public bool ShouldRetry(int numRetries) {
            return true;
        }
    }
}
