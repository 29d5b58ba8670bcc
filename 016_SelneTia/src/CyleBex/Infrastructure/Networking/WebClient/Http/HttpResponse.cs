using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http
{
    /// <summary>
    /// What came back for one request. The connection fills in the address, method, status,
    /// headers and body text, calls Validate (the checks that need no body parsed), then Read with
    /// the body; the response is used only when IsValid is set by then.
    /// </summary>
    public abstract class HttpResponse
    {
        public string Url { get; internal set; }
        public string HttpMethod { get; internal set; }
        public long HttpStatus { get; internal set; }

        /// <summary>
        /// Header names are matched in any case, as HTTP treats them.
        /// </summary>
        public Dictionary<string, object> Headers { get; internal set; }

        public string RawData { get; internal set; }

        /// <summary>
        /// The object HttpRequest.CreateTrackingObject made when the request was sent, or null.
        /// </summary>
        public object CustomTrackingObject { get; internal set; }

        public bool IsValid { get; protected set; }

        protected HttpResponse()
        {
            Headers = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        public abstract void Read(string data);

        /// <summary>
        /// A body with no text is not valid; subclasses may accept more, or check the headers and
        /// throw an HttpException.
        /// </summary>
        public virtual void Validate()
        {
            IsValid = !string.IsNullOrEmpty(RawData);
        }
    }

    /// <summary>
    /// A response that reads its body into Data.
    /// </summary>
    public abstract class HttpResponse<TData> : HttpResponse
    {
        public TData Data { get; protected set; }
    }
}
