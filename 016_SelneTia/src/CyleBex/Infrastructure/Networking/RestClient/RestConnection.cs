/*
 * Sends one HTTP request on a scheduler coroutine and turns the text it returns into a new
 * TResponse. A caller gets the same `_outcome` promise from any verb method. The constructor
 * chains `_rawOutcome` to `HandleResponse` and `LogAndFail`. `Send` then picks the address and
 * hands `MakeRequest` the request, the response and `_rawOutcome` to fill. `HandleResponse` reads
 * and checks the text, and either dispatches `_response` or fails `_outcome` with an
 * `HttpException`.
 */
using System;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.RestClient
{
    /// <summary>
    /// Sends one request and reads the answer into a new TResponse. Each response type can hold
    /// one address of its own (SetUrl), used when the caller's UrlInfo gives none.
    /// </summary>
    public class RestConnection<TResponse> : HttpConnection where TResponse : HttpResponse, new()
    {
        /// <summary>
        /// A static field in a generic class exists once per closed type, so every connection for
        /// the same TResponse shares this address and `SetUrl` on one type leaves the others
        /// untouched.
        /// </summary>
        private static string _url;

        private readonly HttpRequest _request;
        private readonly UrlInfo _meta;
        private readonly IScheduler _scheduler;
        /// <summary>
        /// One response object and one pair of promises per connection; every verb method returns
        /// this same `_outcome`.
        /// </summary>
        private readonly TResponse _response = new TResponse();
        private readonly IPromise<string> _rawOutcome = new Promise<string>();
        private readonly IPromise<TResponse> _outcome = new Promise<TResponse>();

        public RestConnection(HttpRequest request, UrlInfo meta, IScheduler scheduler)
        {
            _request = request;
            _meta = meta;
            _scheduler = scheduler;
            // The chain is attached before any send, so the raw text or raw failure always reaches
            // `HandleResponse` or `LogAndFail`.
            _rawOutcome.Then(HandleResponse).Fail(LogAndFail);
        }

        /// <summary>
        /// The address bound to this response type, or null while none is.
        /// </summary>
        public static string Url
        {
            get { return _url; }
        }

        public static void SetUrl(string url)
        {
            _url = url;
        }

        public IPromise<TResponse> Get()
        {
            return Send(HttpVerbs.Get);
        }

        public IPromise<TResponse> Post()
        {
            return Send(HttpVerbs.Post);
        }

        public IPromise<TResponse> Put()
        {
            return Send(HttpVerbs.Put);
        }

        public IPromise<TResponse> Delete()
        {
            return Send(HttpVerbs.Delete);
        }

        private IPromise<TResponse> Send(string method)
        {
            // An empty or null `_meta.Url` falls back to the type's static address; for example,
            // `_meta.Url` "" with `SetUrl("a")` sends to "a". If neither is set, `url` is null.
            var url = string.IsNullOrEmpty(_meta.Url) ? _url : _meta.Url;
            // The coroutine runs later on the scheduler, so `_outcome` is returned here before any
            // answer has arrived.
            _scheduler.SubmitCoroutine(MakeRequest(method, url, _meta.NoCache, _request, _response, _rawOutcome));
            return _outcome;
        }

        private void HandleResponse(string rawData)
        {
            try
            {
                _response.Read(rawData);
            }
            catch (Exception e)
            {
                // Read errors that are not already an `HttpException` are wrapped with the
                // response, so `_outcome` only ever fails with an `HttpException`.
                LogAndFail(e as HttpException ?? new HttpException(_response, e));
                return;
            }

            // Text that reads without throwing can still be rejected when the response judges
            // itself not valid.
            if (!_response.IsValid)
            {
                LogAndFail(new HttpException(_response, "bad or unsupported data"));
                return;
            }
            _outcome.Dispatch(_response);
        }

        private void LogAndFail(Exception ex)
        {
            // The log line takes its method and address from `_response`, not from the arguments
            // of `Send`.
            Log.Warn(this, "{0} {1} failed: {2}", _response.HttpMethod, _response.Url, ex.Message);
            _outcome.ReportFail(ex);
        }
    }
}
