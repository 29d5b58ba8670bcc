using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.LiveOpsClient.Api
{
    /// <summary>
    /// The request prefix is built from Host and OverrideBasePath in the same way as the other
    /// clients.
    /// </summary>
    public interface IWebSocketApi
    {
        /// <summary>
        /// will hardset the variables host on calls from now on.
        /// </summary>
        string Host { get; set; }
        string OverrideBasePath { get; set; }
        /// <summary>
        /// data will be push to faye channel
        /// </summary>
        IPromise WSevent ();

    }
}
