/*
 * Creates HTTP request objects that all share the one injected connection factory. The concrete
 * request type follows from the generic arguments: a single object or an enumerable result, with
 * or without a typed error body. The overloads that take TError also pass
 * ApiExceptionFactory.Create<TError> as a method group to the request. The overloads without
 * TError pass no such delegate. Every method builds a new request on each call and keeps nothing
 * between calls.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.RestClientBridge
{
    using System.Collections.Generic;
    using RestClient;
    using CodeTitans.JSon;
    using Impl;
    using Rest;

    public class RestRequestFactory : IHttpRequestFactory
    {
        private readonly IRestConnectionFactory _factory;
        public RestRequestFactory(IRestConnectionFactory factory)
        {
            // The factory is not null-checked here, and every request created afterwards receives
            // this same instance.
            _factory = factory;
        }

        public IHttpRequest<TConcrete, IEnumerable<TAbstract>> CreateEnumerable<TConcrete, TAbstract>(
            string url)
            where TConcrete : class, IJSonReadable, new()
            where TAbstract : class
        {
            return new RestRequestEnumerable<TConcrete, TAbstract>(_factory, url);
        }

        public IHttpRequest<TConcrete, IEnumerable<TAbstract>> CreateEnumerable<TConcrete, TAbstract, TError>(
            string url)
            where TConcrete : class, IJSonReadable, new()
            where TAbstract : class
            where TError : class, IJSonReadable, new()
        {
            return new RestRequestEnumerable<TConcrete, TAbstract, TError>(_factory, url, ApiExceptionFactory.Create<TError>);
        }

        public IHttpRequest<TConcrete, TAbstract> Create<TConcrete, TAbstract>(
            string url)
            where TConcrete : class, IJSonReadable, new()
            where TAbstract : class
        {
            return new RestRequest<TConcrete,TAbstract>(_factory, url);
        }

        public IHttpRequest<TConcrete, TAbstract> Create<TConcrete, TAbstract, TError>(
            string url)
            where TConcrete : class, IJSonReadable, new()
            where TAbstract : class
            where TError : class, IJSonReadable, new()
        {
            return new RestRequest<TConcrete, TAbstract,TError>(_factory, url, ApiExceptionFactory.Create<TError>);
        }

        /// <summary>
        /// This untyped overload gives the request no response body type, so the returned
        /// IHttpRequest has no result type parameters.
        /// </summary>
        public IHttpRequest Create(string url)
        {
            return new RestRequest(_factory, url);
        }

        public IHttpRequest Create<TError>(string url) where TError : class, IJSonReadable, new()
        {
            return new RestRequest<TError>(_factory, url, ApiExceptionFactory.Create<TError>);
        }
    }
}
