/*
 * Routes typed REST calls to RestConnection objects, using a per-response-type table of URL and
 * no-cache settings that callers fill through Cache. Each verb method first checks that the
 * request is not null and that its response type has been registered. If both hold, it builds a
 * new connection from the stored settings and the shared scheduler; otherwise it logs a warning
 * and returns an already failed promise. Cache must therefore be called for a response type before
 * any verb method uses it.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.RestClient
{
    class RestConnectionFactory : IRestConnectionFactory
    {
        private readonly IScheduler _scheduler;

        /// <summary>
        /// Keyed only by response type, so each type maps to one URL setting, and calling Cache
        /// again for the same type replaces the earlier entry.
        /// </summary>
        private readonly IDictionary<System.Type, UrlInfo> _urlCache = new Dictionary<System.Type, UrlInfo>();

        public RestConnectionFactory(IScheduler scheduler)
        {
            _scheduler = scheduler;
        }

        public IPromise<TResponse> Get<TResponse>(HttpRequest request) 
            where TResponse : HttpResponse, new()
        {
           return ValidateRequest<TResponse>(request)
                ? CreateConnection<TResponse>(request).Get()
                : CreateFailPromise<TResponse>();
        }

        public IPromise<TResponse> Post<TResponse>(HttpRequest request) 
            where TResponse : HttpResponse, new()
        {
            return ValidateRequest<TResponse>(request) 
                ? CreateConnection<TResponse>(request).Post() 
                : CreateFailPromise<TResponse>();
        }

        /// <summary>
        /// Sends through the connection's Post, the same way Post does.
        /// </summary>
        public IPromise<TResponse> Create<TResponse>(HttpRequest request) 
            where TResponse : HttpResponse, new()
        {
            return ValidateRequest<TResponse>(request) 
                ? CreateConnection<TResponse>(request).Post() 
                : CreateFailPromise<TResponse>();
        }

        public IPromise<TResponse> Delete<TResponse>(HttpRequest request) 
            where TResponse : HttpResponse, new()
        {
            return  ValidateRequest<TResponse>(request) 
                ? CreateConnection<TResponse>(request).Delete() 
                : CreateFailPromise<TResponse>();
        }

        public IPromise<TResponse> Put<TResponse>(HttpRequest request) 
            where TResponse : HttpResponse, new()
        {
            return ValidateRequest<TResponse>(request) 
                ? CreateConnection<TResponse>(request).Put() 
                : CreateFailPromise<TResponse>();
        }

        public void Cache<TResponse>(string url, bool noCache = false) 
            where TResponse : HttpResponse, new()
        {            
            _urlCache[typeof(TResponse)] = new UrlInfo
            {
                Url = url,
                NoCache = noCache
            };
        }

        /// <summary>
        /// Checking here lets CreateConnection index the table directly without risking a
        /// missing-key exception.
        /// </summary>
        private bool ValidateRequest<TResponse>(HttpRequest request)
        {
            return request != null && _urlCache.ContainsKey(typeof(TResponse));
        }

        private RestConnection<TResponse> CreateConnection<TResponse>(HttpRequest request) 
            where TResponse : HttpResponse, new()
        {
            var meta = _urlCache[typeof(TResponse)];
            return new RestConnection<TResponse>(request, meta, _scheduler);
        }

        private IPromise<TResponse> CreateFailPromise<TResponse>() 
            where TResponse : HttpResponse, new()
        {
            var error = "Unrecognised request type " + typeof(TResponse);
            Log.Warn(this, error);

            // The promise fails before it is returned, so callers receive the error through their
            // Fail handler rather than as an exception from the call.
            var promise = new Promise<TResponse>();
            promise.ReportFail(new System.Exception(error));
            return promise;
        }
    }
}
