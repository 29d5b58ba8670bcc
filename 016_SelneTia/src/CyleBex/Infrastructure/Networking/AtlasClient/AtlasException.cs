/*
 * An HTTP failure that carries a typed Atlas error code, plus the URL and HTTP method of the
 * failed request copied from the response.
 */
using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient
{
    public class AtlasException : HttpException
    {
        /// <summary>
        /// Defaults to UnknownError when the caller passes no code.
        /// </summary>
        public readonly AtlasError Error;
        public string Url;
        public string HttpMethod;

        /// <summary>
        /// Both constructors read response.Url and response.HttpMethod, so a null response cannot
        /// be used.
        /// </summary>
        public AtlasException(HttpResponse response, string message, AtlasError error = AtlasError.UnknownError) : base(response, message)
        {
            Error = error;
            Url = response.Url;
            HttpMethod = response.HttpMethod;
        }

        public AtlasException(HttpResponse response, Exception innerException, AtlasError error = AtlasError.UnknownError) : base(response, innerException)
        {
            Error = error;
            Url = response.Url;
            HttpMethod = response.HttpMethod;
        }
    }
}
