/*
 * Sends a request built by the base class as a POST and resolves a promise of TAbstract. The
 * response body is deserialized into TConcrete and exposed as TAbstract. Execute relays both the
 * success data and the failure from the inner call to the promise it returns.
 */
using SelneTia.CyleBex.Infrastructure.Networking.RestClient;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient;

namespace SelneTia.CyleBex.Infrastructure.Networking.RestClientBridge.Impl
{
    using CodeTitans.JSon;
    using Rest;
    using Core.Promises;
    using Framework;

    internal class RestRequest<TConcrete, TAbstract> : BaseRestRequest<IHttpRequest<TConcrete, TAbstract>>, IHttpRequest<TConcrete, TAbstract>
        where TConcrete : class, IJSonReadable, new()
        where TAbstract : class
    {
        public RestRequest(IRestConnectionFactory rest, string url) : base(rest, url)
        {
            Self = this;
        }

        public virtual IPromise<TAbstract> Execute()
        {
            var result = new Promise<TAbstract>();
            var request = Build();
            _restCall.Cache<InnerRestResponse<TConcrete, TAbstract>>(string.Empty,false);
            // The inner promise carries the whole response wrapper, and only its Data is
            // dispatched. A failure is forwarded to the returned promise through ReportFail.
            _restCall.Post<InnerRestResponse<TConcrete, TAbstract>>(request)
                .Then(arg => result.Dispatch(arg.Data))
                .Fail(result.ReportFail);
            return result;
        }

        private class InnerRestResponse<C, A>: JsonResponse<A>
            where C : class, IJSonReadable, new() where A : class
        {
            public InnerRestResponse()
            {
                // Deserializes into C and then casts with as. If C does not implement A, Data
                // becomes null instead of an exception being thrown.
                Parser = arg => JSon.ToObject<C>(arg) as A;
            }
        }
    }
}
