/*
 * Runs a single GET or POST for one request object and returns a promise of the filled
 * TextResponse. Each static call builds a fresh connection whose two promises chain together: the
 * coroutine submitted to the Scheduler settles the internal string promise, HandleResponse reads
 * the raw text into the response and then dispatches or fails the public promise. LogAndFail
 * writes a warning to the log before failing that promise.
 */
using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.WebClient
{
    public class WebConnection : HttpConnection
    {
        static readonly string LogSource = typeof(WebConnection).FullName;
        /// <summary>
        /// False when the request is null; InternalGet and InternalPost then submit nothing and
        /// just return the outcome promise.
        /// </summary>
        readonly bool _isValid;
        readonly HttpRequest _request;
        readonly TextResponse _response = new TextResponse();
        readonly IPromise<string> _internalOutcome = new Promise<string>();
        readonly IPromise<TextResponse> _outcome = new Promise<TextResponse>();

        protected WebConnection(HttpRequest request)
        {
            _request = request;
            // Wired in the constructor, before any coroutine is submitted, so the internal promise
            // already has its handlers when the request settles it.
            _internalOutcome.Then(t=>HandleResponse(t)).Fail(ex=>LogAndFail(ex));
            _isValid = _request != null;
        }

        public static IPromise<TextResponse> Get(HttpRequest request, string url, bool noCache = false)
        {
            var connection = new WebConnection(request);
            return connection.InternalGet(url, noCache);
        }

        public static IPromise<TextResponse> Post(HttpRequest request, string url, bool noCache = false)
        {
            var connection = new WebConnection(request);
            return connection.InternalPost(url, noCache);
        }

        protected override bool ShouldWaitForNetwork()
        {
            return false;
        }

        private IPromise<TextResponse> InternalGet(string url, bool noCache)
        {
            if(_isValid)Scheduler.Instance.SubmitCoroutine(MakeRequest(false, url, noCache, _request, _response, _internalOutcome));
            return _outcome;
        }

        private IPromise<TextResponse> InternalPost(string url, bool noCache)
        {
            if (_isValid) Scheduler.Instance.SubmitCoroutine(MakeRequest(true, url, noCache, _request, _response, _internalOutcome));
            return _outcome;
        }

        void HandleResponse(string rawData)
        {
            try
            {
                _response.Read(rawData);
            }
            catch (HttpException e)
            {
                LogAndFail(e);
                // Each failure path fails _outcome first and then rethrows, so the exception also
                // leaves HandleResponse.
                throw;
            }
            catch (Exception e)
            {
                // Other exceptions are wrapped in an HttpException that carries the response.
                LogAndFail(new HttpException(_response, e));
                throw;
            }

            if (!_response.IsValid)
            {
                var httpException = new HttpException(_response, "bad or unsupported data");
                LogAndFail(httpException);
                throw httpException;
            }
            _outcome.Dispatch(_response);
        }

        void LogAndFail(Exception ex)
        {
            Log.Warn(LogSource, ex.ToString());
            _outcome.ReportFail(ex);
        }
    }
}
