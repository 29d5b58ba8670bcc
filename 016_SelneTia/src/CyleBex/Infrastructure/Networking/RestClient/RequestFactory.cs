/*
 * Declares generic REST calls, one per HTTP verb. Each sends an HttpRequest and gives a promise of
 * the chosen response type, which must have a parameterless constructor. Cache takes a URL and a
 * no-cache flag.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.RestClient
{
    using Core.Promises;
    using WebClient.Http;

    public interface IRestConnectionFactory
    {
        IPromise<TResponse> Post<TResponse>(HttpRequest request) where TResponse : HttpResponse, new();
        IPromise<TResponse> Get<TResponse>(HttpRequest request) where TResponse : HttpResponse, new();
        IPromise<TResponse> Delete<TResponse>(HttpRequest request) where TResponse : HttpResponse, new();
        IPromise<TResponse> Create<TResponse>(HttpRequest request) where TResponse : HttpResponse, new();
        IPromise<TResponse> Put<TResponse>(HttpRequest request) where TResponse : HttpResponse, new();
        void Cache<TResponse>(string url, bool noCache = false) where TResponse : HttpResponse, new();
    }

    /// <summary>
    /// Plain pair of a URL and whether caching is turned off for it.
    /// </summary>
    public struct UrlInfo
    {
        public string Url;
        public bool NoCache;
    }
}
