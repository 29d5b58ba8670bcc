using SelneTia.CyleBex.Infrastructure.Utility;

namespace SelneTia.CyleBex.Infrastructure {
    /// <summary>
    /// Use this to target the platform-specific version
    /// </summary>
    public class Factory {

        /// <summary>
        /// Initialize the Core library for use
        /// </summary>
        /// <param name="scheduler">The scheduler to use internally</param>
        public static void Initialise(IScheduler scheduler) {
            // Must run before any DeferredCall is constructed, since the constructor throws while
            // no scheduler is set.
            DeferredCall.Initialise(scheduler);
        }
    }
}
