/*
 * Fluent builder that collects an HTTP method, headers, query and form parameters or a raw body,
 * then turns them into an HttpRequest for the connection factory. Subclasses must set Self in
 * their constructor, because every With method returns Self so calls chain on the concrete request
 * type. Build produces a form request when no body was given and a JSON request otherwise. Both
 * inner request types ignore the URL and verb passed to Execute and use the ones captured here,
 * then apply RequestDecorator to set the verb and headers on the UnityWebRequest.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SelneTia.CyleBex.Infrastructure.Networking.RestClient;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
using SelneTia.CyleBex.Infrastructure.Rest;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient;
using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.RestClientBridge.Impl
{
    public abstract class BaseRestRequest<TRequest>: IBuildableRequest<TRequest>
    {
        private readonly string _url;

        private readonly IList<KeyValuePair<string, object>> _formParams =
            new List<KeyValuePair<string, object>>();

        private readonly IList<KeyValuePair<string, object>> _queryParams =
            new List<KeyValuePair<string, object>>();

        private readonly IDictionary<string, string> _headers =
            new Dictionary<string, string>();

        /// <summary>
        /// Stays POST unless WithHttpMethod changes it. Any value other than GET makes the built
        /// request start as a POST.
        /// </summary>
        private string _method = "POST";

        private string _body;

        private TRequest _self;

        protected readonly IRestConnectionFactory _restCall;

        protected BaseRestRequest
        (
            IRestConnectionFactory rest,
            string url
        )
        {
            _restCall = rest;
            _url = url;
        }

        protected TRequest Self
        {
            get
            {
                // Reading Self before a subclass assigns it throws, so every With method fails in
                // that state.
                if (_self == null)
                {
                    throw new System.ArgumentNullException(nameof(_self), "Self cannot be null. Please set it.");
                }
                return _self;
            }
            set => _self = value;
        }

        public TRequest WithHttpMethod(string httpMethod)
        {
            _method = httpMethod;
            return Self;
        }

        public TRequest WithHeader<T>(string name, T value)
        {
            // A later header with the same name overwrites the earlier one. A null value throws
            // here, because ToString is called on it.
            _headers[name] = value.ToString();
            return Self;
        }

        public TRequest WithQueryParam<T>(string name, T value)
        {
            // Null query values are dropped, while WithFormParam passes nulls on to its list.
            if (value != null)
            {
                AddToList(_queryParams, name, value);
            }

            return Self;
        }

        public TRequest WithFormParam<T>(string name, T value)
        {
            AddToList(_formParams, name, value);
            return Self;
        }

        public TRequest WithBody(string body)
        {
            _body = body;
            return Self;
        }

        private static void AddToList<T>(IList<KeyValuePair<string, object>> list, string name, T value)
        {
            // Dictionaries expand to one entry per key, named name[key]. Collections become
            // repeated entries named name[], and anything else becomes a single entry. For
            // example, a list {1, 2} under ids gives ids[]=1 and ids[]=2. A string is not an
            // ICollection, so it stays a single entry.
            if (value is IDictionary dictionary)
            {
                var iterator = dictionary.GetEnumerator();
                while (iterator.MoveNext())
                {
                    list.Add(new KeyValuePair<string, object>($"{name}[{iterator.Key}]", iterator.Value));
                }
            }
            else if (value is ICollection collection)
            {
                if (!name.EndsWith("[]"))
                {
                    name += "[]";
                }

                foreach (var item in collection)
                {
                    list.Add(new KeyValuePair<string, object>(name, item));
                }
            }
            else
            {
                list.Add(new KeyValuePair<string, object>(name, value));
            }
        }

        private void RequestDecorator(UnityWebRequest request)
        {
            // GET and POST keep the value set when the inner request calls base.Execute. Only
            // these other verbs need the method overwritten afterwards.
            switch (_method)
            {
                case "CREATE":
                case "DELETE":
                case "PATCH":
                case "PUT":
                case "FETCH":
                    request.method = _method;
                    break;
            }

            foreach (var pair in _headers)
            {
                request.SetRequestHeader(pair.Key, pair.Value);
            }
        }

        protected HttpRequest Build()
        {
            var url = new StringBuilder(_url + "?");
            foreach (var param in _queryParams)
            {
                // Keys are inserted as they are; values are URL-encoded.
                url.AppendFormat("{0}={1}&", param.Key, System.Uri.EscapeDataString(System.Convert.ToString(param.Value)));
            }

            // Drops the final character: the trailing & after the last parameter, or the ? itself
            // when there are no parameters. For example, /a with x=1 and y="a b" becomes
            // /a?x=1&y=a%20b.
            url.Remove(url.Length - 1, 1);

            // A body set with WithBody takes precedence, and any form parameters are then not
            // sent.
            if (_body == null)
            {
                var formRequest = new InnerFormRequest(url.ToString(), _method != "GET", RequestDecorator);
                foreach (var param in _formParams)
                {
                    formRequest.FormData.Add(param.Key, param.Value);
                }

                return formRequest;
            }

            var jsonRequest = new InnerJsonRequest(url.ToString(), _body, _method != "GET", RequestDecorator);
            return jsonRequest;
        }

        private class InnerFormRequest : HttpFormDataRequest
        {
            private readonly string _url;
            private readonly System.Action<UnityWebRequest> _decorator;
            private readonly bool _isPost;

            public InnerFormRequest(string url, bool isPost, System.Action<UnityWebRequest> decorator)
            {
                _url = url;
                _decorator = decorator;
                _isPost = isPost;
            }

            public override UnityWebRequest Execute(string url, string method, bool isNoCache)
            {
                // Maps the verb to a flag and routes to the bool overload, so both overloads end
                // in the same code.
                return Execute(url, method != "GET", isNoCache);
            }

            public override UnityWebRequest Execute(string url, bool isPost, bool isNoCache)
            {
                // Calling base.Execute reaches the parent's string overload directly rather than
                // this class's override, which avoids looping back through it.
                var req = base.Execute(_url, _isPost ? "POST" : "GET", isNoCache);
                _decorator(req);

                return req;
            }
        }

        private class InnerJsonRequest : HttpJsonRequest
        {
            private readonly string _url;
            private readonly string _json;
            private readonly System.Action<UnityWebRequest> _decorator;
            private readonly bool _isPost;

            public InnerJsonRequest(string url, string body, bool isPost, System.Action<UnityWebRequest> decorator)
            {
                _url = url;
                _json = body;
                _decorator = decorator;
                _isPost = isPost;
            }

            public override string GetData()
            {
                // Returns the body string exactly as given to WithBody.
                return _json;
            }
            
            public override UnityWebRequest Execute(string url, string method, bool isNoCache)
            {
                return Execute(url, method != "GET", isNoCache);
            }

            public override UnityWebRequest Execute(string url, bool isPost, bool isNoCache)
            {
                var req = base.Execute(_url, _isPost ? "POST" : "GET", isNoCache);
                _decorator(req);

                return req;
            }
        }
    }
}
