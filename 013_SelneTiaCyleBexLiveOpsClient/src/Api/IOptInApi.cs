using SelneTia.CyleBex.Core.Promises;

using SelneTia.CyleBex.LiveOpsClient.DataContracts;

namespace SelneTia.CyleBex.LiveOpsClient.Api
{
    /// <summary>
    /// Host and OverrideBasePath together form the request prefix for the opt-in call.
    /// </summary>
    public interface IOptInApi
    {
        /// <summary>
        /// will hardset the variables host on calls from now on.
        /// </summary>
        string Host { get; set; }
        string OverrideBasePath { get; set; }
        /// <summary>
        /// Opt in to a event
        /// </summary>
        /// <param name="token"></param>
        /// <param name="gameAccountId"></param>
        /// <param name="eventId"></param>
        IPromise<IModelEvent> OptIn (string token, string gameAccountId, string eventId);

    }
}
