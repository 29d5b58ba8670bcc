using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Rest;
using SelneTia.CyleBex.Core.Promises;

using SelneTia.CyleBex.LiveOpsClient.DataContracts;
using SelneTia.CyleBex.LiveOpsClient.DataContracts.Impl;

namespace SelneTia.CyleBex.LiveOpsClient.Api
{
    /// <summary>
    /// A client for the current-event endpoint. Requests go to Host plus the base path plus the
    /// operation path.
    /// </summary>
    public class CurrentEventApi : ICurrentEventApi
    {
        private readonly IHttpRequestFactory _requestFactory;

        public CurrentEventApi(IHttpRequestFactory requestFactory)
        {
            this._requestFactory = requestFactory;
        }

        /// <summary>
        /// will hardset the keywork-variables host on calls from now on.
        /// </summary>
        public string Host { get; set; }

        public string OverrideBasePath { get; set; }

        /// <summary>
        /// Get current event
        /// </summary>
        /// <param name="token"></param>
        /// <param name="gameAccountId"></param>
        /// <returns>Success</returns>
        public IPromise<ICurrentEvent> GetCurrentEvent(string token, string gameAccountId)
        {
            // With OverrideBasePath set to "/api", the path becomes "/api/events/current".
            var path_ = GetPathFor("/events/current");

            path_ = path_.Replace("{format}", "json");

            // The factory parses the body into CurrentEvent, and the promise exposes it through
            // the interface. Token and account id are sent as query parameters.
            return _requestFactory.Create<CurrentEvent, ICurrentEvent>(Host + path_).WithHttpMethod("GET").WithQueryParam("token", token).WithQueryParam("game_account_id", gameAccountId).Execute();
        }

        /// <summary>
        /// Method to get path in any case.
        /// </summary>
        /// <param name="operationPath"></param>
        /// <returns></returns>
        private string GetPathFor(String operationPath)
        {
            var path = OverrideBasePath ?? "/";
            return path + operationPath;
        }
    }
}
