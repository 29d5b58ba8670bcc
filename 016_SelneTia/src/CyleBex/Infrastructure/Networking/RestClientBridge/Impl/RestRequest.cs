/*
 * Untyped request that posts the built HttpRequest as a text response. It resolves a value-less
 * promise on success and passes any failure through unchanged.
 */
using SelneTia.CyleBex.Infrastructure.Networking.RestClient;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient;

namespace SelneTia.CyleBex.Infrastructure.Networking.RestClientBridge.Impl
{
    using CodeTitans.JSon;
    using Rest;
    using Core.Promises;
    using Framework;

    internal class RestRequest : BaseRestRequest<IHttpRequest>, IHttpRequest
    {
        public RestRequest(IRestConnectionFactory rest, string url) : base(rest, url)
        {
            Self = this;
        }

        public virtual IPromise Execute()
        {
            var result = new Promise();
            var request = Build();
            // Registering TextResponse makes the factory's validation accept the request type. It
            // replaces any earlier TextResponse entry.
            _restCall.Cache<TextResponse>(string.Empty, false);
            _restCall.Post<TextResponse>(request)
                .Then(arg => result.Dispatch())
                .Fail(result.ReportFail);
            return result;
        }
    }
}
