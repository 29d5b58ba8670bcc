/*
 * Turns parsed JSON into objects and UTC times, and declares fluent HTTP request builders with a
 * factory that makes them. Each With method returns the request's own interface type, so options
 * chain before Execute returns a promise. Typed requests pair a JSON-readable concrete type with
 * the abstract type the promise yields, and TError variants add a type for error bodies.
 */
using CodeTitans.JSon;
using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Rest {
    public static class JSon {
        /// <summary>
        /// Needs a parameterless constructor; the new instance fills itself from the JSON through
        /// its own Read, so all mapping rules live in T.
        /// </summary>
        public static T ToObject<T>(this IJSonObject json) where T : class, IJSonReadable, new() {
            T   value   = new T();
            value.Read(json);
            return value;
        }

        public static DateTime ToDateTime(this IJSonObject json) {
            DateTime time;
            // Parsing follows the current culture; unparseable text throws with the raw string in
            // the message rather than returning a default.
            if(!DateTime.TryParse(json.StringValue, out time))
                throw new Exception("Invalid format for date " + json.StringValue);
            // A string with no offset parses with unspecified kind, which ToUniversalTime treats
            // as local, so such values shift by the machine's offset.
            time    = time.ToUniversalTime();
            return time;
        }
    }

    public interface IBuildableRequest<TRequest> {
        TRequest    WithHttpMethod(string httpMethod);
        TRequest    WithHeader<T>(string name, T value);
        TRequest    WithQueryParam<T>(string name, T value);
        TRequest    WithFormParam<T>(string name, T value);
        TRequest    WithBody(string body);
    }

    public interface IHttpRequestFactory {
        /// <summary>
        /// The promise yields a sequence of the abstract type, while TConcrete names the
        /// JSON-readable type that backs each element.
        /// </summary>
        IHttpRequest<TConcrete, IEnumerable<TAbstract>> CreateEnumerable<TConcrete, TAbstract>(string url)
            where TConcrete : class, IJSonReadable, new()
            where TAbstract : class;

        IHttpRequest<TConcrete, IEnumerable<TAbstract>> CreateEnumerable<TConcrete, TAbstract, TError>(string url)
            where TConcrete : class, IJSonReadable, new()
            where TAbstract : class
            where TError    : class, IJSonReadable, new();

        IHttpRequest<TConcrete, TAbstract> Create<TConcrete, TAbstract>(string url)
            where TConcrete : class, IJSonReadable, new()
            where TAbstract : class;

        IHttpRequest<TConcrete, TAbstract> Create<TConcrete, TAbstract, TError>(string url)
            where TConcrete : class, IJSonReadable, new()
            where TAbstract : class
            where TError    : class, IJSonReadable, new();

        // for void and simple types requests
        IHttpRequest    Create(string url);
        IHttpRequest    Create<TError>(string url)
            where TError : class, IJSonReadable, new();
    }

    public interface IHttpRequest : IBuildableRequest<IHttpRequest> {
        Core.Promises.IPromise   Execute();
    }

    public interface IHttpRequest<TError> : IBuildableRequest<IHttpRequest<TError>> 
        where TError : class, IJSonReadable, new() {
        Core.Promises.IPromise      Execute();
    }

    public interface IHttpRequest<TConcrete, TAbstract> : IBuildableRequest<IHttpRequest<TConcrete, TAbstract>>
        where TConcrete : IJSonReadable, new()
        where TAbstract : class {
        Core.Promises.IPromise<TAbstract>   Execute();
    }

    public interface IHttpRequest<TConcrete, TAbstract, TError>: IBuildableRequest<IHttpRequest<TConcrete, TAbstract, TError>>
        where TConcrete : class, IJSonReadable, new()
        where TAbstract : class
        where TError    : class, IJSonReadable, new() {
        Core.Promises.IPromise<TAbstract>   Execute();
    }
}
