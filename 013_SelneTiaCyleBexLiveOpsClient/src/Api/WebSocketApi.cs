using System;
using SelneTia.CyleBex.Infrastructure.Rest;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.LiveOpsClient.Api
{
    /// <summary>
    /// A client that triggers the socket event endpoint. It sends no parameters and reads no
    /// response model.
    /// </summary>
    public class WebSocketApi : IWebSocketApi
    {
        private readonly IHttpRequestFactory _requestFactory;

        public WebSocketApi(IHttpRequestFactory requestFactory)
        {
            this._requestFactory = requestFactory;
        }

        /// <summary>
        /// will hardset the keywork-variables host on calls from now on.
        /// </summary>
        public string Host { get; set; }

        public string OverrideBasePath { get; set; }

        /// <summary>
        /// data will be push to faye channel
        /// </summary>
        /// <returns>Success</returns>
        public IPromise WSevent()
        {
            // With OverrideBasePath set to "/api", the path becomes "/api/socketcluster/event".
            var path_ = GetPathFor("/socketcluster/event");

            path_ = path_.Replace("{format}", "json");

            // The untyped Create returns a plain IPromise, so callers learn only whether the
            // request completed or failed.
            return _requestFactory.Create(Host + path_).WithHttpMethod("GET").Execute();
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
