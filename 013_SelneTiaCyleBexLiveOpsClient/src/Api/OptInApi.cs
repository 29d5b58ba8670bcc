using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Rest;
using SelneTia.CyleBex.Core.Promises;

using SelneTia.CyleBex.LiveOpsClient.DataContracts;
using SelneTia.CyleBex.LiveOpsClient.DataContracts.Impl;

namespace SelneTia.CyleBex.LiveOpsClient.Api
{
    /// <summary>
    /// A client for opting a player into an event. The response is parsed as a ModelEvent.
    /// </summary>
    public class OptInApi : IOptInApi
    {
        private readonly IHttpRequestFactory _requestFactory;

        public OptInApi(IHttpRequestFactory requestFactory)
        {
            this._requestFactory = requestFactory;
        }

        /// <summary>
        /// will hardset the keywork-variables host on calls from now on.
        /// </summary>
        public string Host { get; set; }

        public string OverrideBasePath { get; set; }

        /// <summary>
        /// Opt in to a event
        /// </summary>
        /// <param name="token"></param>
        /// <param name="gameAccountId"></param>
        /// <param name="eventId"></param>
        /// <returns>Success</returns>
        public IPromise<IModelEvent> OptIn(string token, string gameAccountId, string eventId)
        {
            // With OverrideBasePath set to "/api", the path becomes "/api/events/opt_in".
            var path_ = GetPathFor("/events/opt_in");

            path_ = path_.Replace("{format}", "json");

            // This is a POST, but all three values travel as query parameters and no request body
            // is set.
            return _requestFactory.Create<ModelEvent, IModelEvent>(Host + path_).WithHttpMethod("POST").WithQueryParam("token", token).WithQueryParam("game_account_id", gameAccountId).WithQueryParam("event_id", eventId).Execute();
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
