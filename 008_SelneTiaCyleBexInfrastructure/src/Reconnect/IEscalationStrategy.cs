/*
 * Maps a retry count to how long to wait before retrying.
 */
using System;

namespace SelneTia.CyleBex.Infrastructure.Reconnect {
    public interface IEscalationStrategy {
        TimeSpan TimeForRetry(int numRetries);
    }
}
