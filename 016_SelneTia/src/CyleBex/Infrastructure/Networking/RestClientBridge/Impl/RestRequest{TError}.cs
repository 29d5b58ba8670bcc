/*
 * Request types whose failures pass through an error factory before reaching the caller, plus a
 * request that reads a JSON array into a list. Each wrapper builds its own promise and forwards
 * the base class's success value unchanged. It reports a failure as whatever _errorFactory returns
 * for the original exception. RestRequestEnumerable first registers its private response type with
 * the factory, then posts the built request. It parses the reply into items of the concrete type,
 * exposed as the abstract type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.RestClient;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
using SelneTia.CyleBex.Infrastructure.Rest;
using CodeTitans.JSon;
namespace SelneTia.CyleBex.Infrastructure.Networking.RestClientBridge.Impl {
    internal class RestRequest<TError> : RestRequest where TError : class, IJSonReadable, new() {
        private readonly Func<Exception, Exception> _errorFactory;

        public RestRequest (IRestConnectionFactory rest, string url, Func<Exception, Exception> errorFactory) : base (rest, url) {
            Self = this;
            _errorFactory = errorFactory;
        }

        public override IPromise Execute () {
            var result = new Promise ();
            base.Execute ().Then (result.Dispatch).Fail (ex => {
                // Callers see the factory's result in place of the original exception.
                result.ReportFail (_errorFactory (ex));
            });
            return result;
        }
    }

    internal class RestRequest<TConcrete, TAbstract, TError> : RestRequest<TConcrete, TAbstract> where TConcrete : class, IJSonReadable, new () where TAbstract : class where TError : class, IJSonReadable, new () {
        private readonly Func<Exception, Exception> _errorFactory;
        public RestRequest (IRestConnectionFactory rest, string url, Func<Exception, Exception> errorFactory) : base (rest, url) {
            Self = this;
            _errorFactory = errorFactory;
        }

        public override IPromise<TAbstract> Execute () {
            var result = new Promise<TAbstract> ();
            base.Execute ().Then (result.Dispatch).Fail (ex => {
                // As in the untyped wrapper, the typed value from the base Execute passes through
                // untouched and only failures are rewritten.
                result.ReportFail (_errorFactory (ex));
            });
            return result;
        }
    }

    internal class RestRequestEnumerable<TConcrete, TAbstract, TError> : RestRequestEnumerable<TConcrete, TAbstract> where TConcrete : class, IJSonReadable, new () where TAbstract : class where TError : class, IJSonReadable, new () {
        private readonly Func<Exception, Exception> _errorFactory;
        public RestRequestEnumerable (IRestConnectionFactory rest, string url, Func<Exception, Exception> errorFactory) : base (rest, url) {
            Self = this;
            _errorFactory = errorFactory;
        }

        public override IPromise<IEnumerable<TAbstract>> Execute () {
            var result = new Promise<IEnumerable<TAbstract>> ();
            base.Execute ().Then (result.Dispatch).Fail (ex => {
                result.ReportFail (_errorFactory (ex));
            });
            return result;
        }
    }

    internal class RestRequestEnumerable<TConcrete, TAbstract> : BaseRestRequest<IHttpRequest<TConcrete, IEnumerable<TAbstract>>>, IHttpRequest<TConcrete, IEnumerable<TAbstract>> where TConcrete : class, IJSonReadable, new () where TAbstract : class {
        public RestRequestEnumerable (IRestConnectionFactory rest, string url) : base (rest, url) {
            Self = this;
        }

        public virtual IPromise<IEnumerable<TAbstract>> Execute () {
            var result = new Promise<IEnumerable<TAbstract>> ();
            var request = Build ();
            // Registers the private response type so ValidateRequest accepts it. Without this, the
            // Post call would return a failed promise with an unrecognised-type warning.
            _restCall.Cache<InnerRestResponse<TConcrete, TAbstract>> (string.Empty);
            _restCall.Post<InnerRestResponse<TConcrete, TAbstract>> (request).Then (
                arg => {
                    // Dispatches the parsed list held in Data rather than the response object
                    // itself.
                    result.Dispatch (arg.Data);
                }
            ).Fail (
                result.ReportFail
            );

            return result;
        }

        private class InnerRestResponse<C, A> : JsonResponse<IEnumerable<A>> where C : class, IJSonReadable, new () where A : class {
            public InnerRestResponse () {
                Parser = o => {
                    var objectList = new List<A> ();
                    // A null or non-array reply yields an empty list instead of a failure.
                    if (o.IsNull || !o.IsArray) return objectList;

                    // Each array item is read as C and cast to A with as, so an item whose C is
                    // not an A ends up as a null entry in the list.
                    objectList.AddRange (o.ArrayItems.Select (item => JSon.ToObject<C> (item) as A));
                    return objectList;
                };
            }
        }
    }
}
