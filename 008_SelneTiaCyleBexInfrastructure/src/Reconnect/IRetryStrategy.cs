/*
 * Decides from a retry count whether another retry should happen.
 */
namespace SelneTia.CyleBex.Infrastructure.Reconnect {
    public interface IRetryStrategy {
        bool ShouldRetry(int numRetries);
    }
}
