using SelneTia.CyleBex.Core.Promises;

using SelneTia.CyleBex.LiveOpsClient.DataContracts;

namespace SelneTia.CyleBex.LiveOpsClient.Api
{
    /// <summary>
    /// Host is put in front of every request path. OverrideBasePath replaces the default "/" base.
    /// </summary>
    public interface ICurrentEventApi
    {
        /// <summary>
        /// will hardset the variables host on calls from now on.
        /// </summary>
        string Host { get; set; }
        string OverrideBasePath { get; set; }
        /// <summary>
        /// Get current event
        /// </summary>
        /// <param name="token"></param>
        /// <param name="gameAccountId"></param>
        IPromise<ICurrentEvent> GetCurrentEvent (string token, string gameAccountId);

    }
}
